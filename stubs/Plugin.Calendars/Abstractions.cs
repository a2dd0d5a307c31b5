// Stand-in for the Plugin.Calendars.Abstractions types of CClarke.Plugin.Calendars: the device
// calendar contract, calendars, events and their reminders.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Plugin.Calendars.Abstractions
{
    public interface ICalendars
    {
        Task<IList<Calendar>> GetCalendarsAsync();

        // The events of the calendar that overlap start..end, earliest first.
        Task<IList<CalendarEvent>> GetEventsAsync(Calendar calendar, DateTime start, DateTime end);

        // A calendar without ExternalID is created and given one; otherwise it is updated.
        Task AddOrUpdateCalendarAsync(Calendar calendar);

        // An event without a known ExternalID is added and given one; otherwise it is updated.
        Task AddOrUpdateEventAsync(Calendar calendar, CalendarEvent calendarEvent);

        // False when the event is not in that calendar.
        Task<bool> DeleteEventAsync(Calendar calendar, CalendarEvent calendarEvent);
    }

    public class Calendar
    {
        public string Name { get; set; }

        public string ExternalID { get; set; }
    }

    public class CalendarEvent
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public string Location { get; set; }

        public DateTime Start { get; set; }

        public DateTime End { get; set; }

        public bool AllDay { get; set; }

        public string ExternalID { get; set; }

        public IList<CalendarEventReminder> Reminders { get; set; }
    }

    public class CalendarEventReminder
    {
        public TimeSpan TimeBefore { get; set; } = TimeSpan.FromMinutes(15);

        public CalendarReminderMethod Method { get; set; }
    }

    public enum CalendarReminderMethod
    {
        Default,
        Alert,
        Display
    }
}
