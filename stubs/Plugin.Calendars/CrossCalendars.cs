// Stand-in for Plugin.Calendars.CrossCalendars (CClarke.Plugin.Calendars): the phone's calendar store
// is a JSON file, calendars.json in the data folder (APPDASHBOARD_DATA, else
// LocalApplicationData/AppDashBoard). Every call reads it and every change writes it back, so what
// the app saved is there on the next start. Callers get copies, as they would get rows from the
// device's calendar provider.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Plugin.Calendars.Abstractions;

namespace Plugin.Calendars
{
    public static class CrossCalendars
    {
        /// <summary>
        /// This stub never asks for or checks calendar permission, unlike the plugin, which on iOS
        /// requests calendar access and throws UnauthorizedAccessException when it is denied.
        /// </summary>
        private static readonly ICalendars current = new FileCalendars();

        public static ICalendars Current => current;
    }

    internal sealed class FileCalendars : ICalendars
    {
        private static readonly object Gate = new object();

        private sealed class Store
        {
            public List<Calendar> Calendars { get; set; } = new List<Calendar>();

            public List<StoredEvent> Events { get; set; } = new List<StoredEvent>();
        }

        private sealed class StoredEvent
        {
            public string CalendarID { get; set; }

            public CalendarEvent Event { get; set; }
        }

        public Task<IList<Calendar>> GetCalendarsAsync() =>
            Task.Run(() => Read(s => (IList<Calendar>)s.Calendars.Select(Copy).ToList()));

        public Task<IList<CalendarEvent>> GetEventsAsync(Calendar calendar, DateTime start, DateTime end) =>
            Task.Run(() => Read(s =>
            {
                var id = KnownCalendar(s, calendar).ExternalID;
                return (IList<CalendarEvent>)s.Events
                    .Where(e => e.CalendarID == id && e.Event.Start <= end && e.Event.End >= start)
                    .OrderBy(e => e.Event.Start)
                    .Select(e => Copy(e.Event))
                    .ToList();
            }));

        public Task AddOrUpdateCalendarAsync(Calendar calendar) => Task.Run(() => Change(s =>
        {
            if (calendar == null)
                throw new ArgumentNullException(nameof(calendar));
            var stored = s.Calendars.FirstOrDefault(c => c.ExternalID == calendar.ExternalID);
            if (stored == null || string.IsNullOrEmpty(calendar.ExternalID))
            {
                calendar.ExternalID = Guid.NewGuid().ToString("N");
                s.Calendars.Add(Copy(calendar));
            }
            else
            {
                stored.Name = calendar.Name;
            }
            return true;
        }));

        public Task AddOrUpdateEventAsync(Calendar calendar, CalendarEvent calendarEvent) => Task.Run(() => Change(s =>
        {
            if (calendarEvent == null)
                throw new ArgumentNullException(nameof(calendarEvent));
            if (calendarEvent.End < calendarEvent.Start)
                throw new ArgumentException("The event ends before it starts.", nameof(calendarEvent));
            var id = KnownCalendar(s, calendar).ExternalID;
            var stored = string.IsNullOrEmpty(calendarEvent.ExternalID)
                ? null
                : s.Events.FirstOrDefault(e => e.Event.ExternalID == calendarEvent.ExternalID);
            if (stored == null)
            {
                calendarEvent.ExternalID = Guid.NewGuid().ToString("N");
                s.Events.Add(new StoredEvent { CalendarID = id, Event = Copy(calendarEvent) });
            }
            else
            {
                stored.CalendarID = id;
                stored.Event = Copy(calendarEvent);
            }
            return true;
        }));

        public Task<bool> DeleteEventAsync(Calendar calendar, CalendarEvent calendarEvent) => Task.Run(() => Change(s =>
        {
            var id = KnownCalendar(s, calendar).ExternalID;
            return s.Events.RemoveAll(e => e.CalendarID == id && e.Event.ExternalID == calendarEvent?.ExternalID) > 0;
        }));

        private static Calendar KnownCalendar(Store s, Calendar calendar)
        {
            var stored = calendar == null ? null : s.Calendars.FirstOrDefault(c => c.ExternalID == calendar.ExternalID);
            if (stored == null)
                throw new ArgumentException("The calendar is not on the device.", nameof(calendar));
            return stored;
        }

        private static T Read<T>(Func<Store, T> read)
        {
            lock (Gate)
                return read(Load());
        }

        private static bool Change(Func<Store, bool> change)
        {
            lock (Gate)
            {
                var store = Load();
                var changed = change(store);
                if (changed)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(FilePath()));
                    File.WriteAllText(FilePath(), JsonConvert.SerializeObject(store, Formatting.Indented));
                }
                return changed;
            }
        }

        private static Store Load()
        {
            var path = FilePath();
            return File.Exists(path)
                ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(path)) ?? new Store()
                : new Store();
        }

        private static string FilePath()
        {
            var env = Environment.GetEnvironmentVariable("APPDASHBOARD_DATA");
            var folder = !string.IsNullOrEmpty(env)
                ? env
                : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "AppDashBoard");
            return Path.Combine(folder, "calendars.json");
        }

        private static T Copy<T>(T value) => JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(value));
    }
}
