/*
 * Reads, sets and deletes recurrence data for device calendar events through the Android calendar
 * provider, using the event's ExternalID as the row _id. GetRecurring reads one event row and
 * returns its rule plus an end time, taken from DTEND or, when that is absent, from DTSTART plus
 * the parsed DURATION. SetRecurringCalendar overwrites the row's rrule with a single FREQ rule,
 * and DeleteEvent removes the row. Failures are swallowed: the read returns null, the write does
 * nothing and the delete reports false.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using Android.Database;
using Android.Provider;
using AppDashBoard.Interfaces;
using Plugin.Calendars.Abstractions;

namespace AppDashBoard.Droid.Interface
{
    public class RecurringCalendar : ICalendar
    {
        public string GetRecurring(CalendarEvent eventobj)
        {
            try
            {
                // The loop below looks columns up by name, so reordering this projection does not
                // change the reads.
                string[] EVENT_PROJECTION = new[] {
                Android.Provider.CalendarContract.Events.InterfaceConsts.Id,                      // 0   
                Android.Provider.CalendarContract.Events.InterfaceConsts.Title,                  // 1
                Android.Provider.CalendarContract.Events.InterfaceConsts.Description,          // 2
                Android.Provider.CalendarContract.Events.InterfaceConsts.Dtstart,                 // 3
                Android.Provider.CalendarContract.Events.InterfaceConsts.Dtend,                   // 4
                Android.Provider.CalendarContract.Events.InterfaceConsts.EventLocation,    // 5
                Android.Provider.CalendarContract.Events.InterfaceConsts.AllDay ,                  // 6
                Android.Provider.CalendarContract.Events.InterfaceConsts.Rrule,                  // 7
                Android.Provider.CalendarContract.Events.InterfaceConsts.Duration               // 8
            };

                string selection = "_id = ?";

                // The id is both appended to the URI and bound to the _id selection; a non-numeric
                // ExternalID makes long.Parse throw, which ends in null.
                ICursor cursor = Xamarin.Forms.Forms.Context.ContentResolver.Query(ContentUris.WithAppendedId(CalendarContract.Events.ContentUri, long.Parse(eventobj.ExternalID)),
                        EVENT_PROJECTION, selection, new string[] { eventobj.ExternalID }, null);

                string rrule = null;
                string DtEnd = null;
                string DtStart = null;
                string Duration = null;

                // If several rows come back the last one's values win; with no rows every value
                // stays null and the result is null.
                while (cursor.MoveToNext())
                {
                    rrule = cursor.GetString(cursor.GetColumnIndex(CalendarContract.Events.InterfaceConsts.Rrule));
                    DtEnd = cursor.GetString(cursor.GetColumnIndex(CalendarContract.Events.InterfaceConsts.Dtend));
                    DtStart = cursor.GetString(cursor.GetColumnIndex(CalendarContract.Events.InterfaceConsts.Dtstart));
                    Duration = cursor.GetString(cursor.GetColumnIndex(CalendarContract.Events.InterfaceConsts.Duration));

                }

                if (!string.IsNullOrEmpty(rrule))
                {
                    DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                    // Provider times are milliseconds since the Unix epoch in UTC, e.g. DTSTART
                    // 3600000 with DURATION PT30M and no DTEND gives 5400000.
                    double endMillis = DtEnd != null ? Convert.ToDouble(DtEnd) : Convert.ToDouble(DtStart) + ParseDurationMillis(Duration);
                    DateTime endTime = epoch.AddMilliseconds(endMillis).ToLocalTime();
                    // Text after the first '=' is kept, so FREQ=WEEKLY becomes WEEKLY and
                    // FREQ=DAILY;COUNT=5 becomes DAILY;COUNT=5, then ';' and the local end time in
                    // the current culture's format.
                    return rrule.Substring(rrule.IndexOf("=") + 1) + ";" + endTime.ToString();
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public async Task SetRecurringCalendar(string loai, CalendarEvent eventobj, DateTime enddate)
        {
            try
            {
                await System.Threading.Tasks.Task.Run(() =>
                {
                    ContentValues args = new ContentValues();
                    // E.g. loai daily yields FREQ=DAILY, which replaces any existing rule and
                    // carries no UNTIL or COUNT.
                    string recurrString = "FREQ=" + loai.ToUpper();
                    args.Clear();
                    args.Put("rrule", recurrString);

                    string[] whereArgs = new string[] { eventobj.ExternalID };
                    string selection = "_id = ?";

                    // The update count is not checked; exceptions thrown inside Task.Run surface
                    // at the await and are caught below.
                    int rowsUpdated = Xamarin.Forms.Forms.Context.ContentResolver.Update(
                   Android.Provider.CalendarContract.Events.ContentUri, args, selection, whereArgs
               );
                });
            }
            catch (Exception ex)
            {
            }
        }

        public Task<bool> DeleteEvent(CalendarEvent eventobj)
        {
            try
            {
                string[] whereArgs = new string[] { eventobj.ExternalID };
                string selection = "_id = ?";

                // Runs synchronously and returns true whenever Delete does not throw, even when no
                // row matched.
                int DeleteEvent = Xamarin.Forms.Forms.Context.ContentResolver.Delete(CalendarContract.Events.ContentUri, selection, whereArgs);
                return Task.FromResult(true);
            }catch(Exception ex)
            {
                return Task.FromResult(false);
            }
        }

        /// <summary>
        /// Sums an RFC 5545 style duration by collecting digits and applying each unit letter:
        /// P1W2D gives 604800000 + 172800000 = 777600000, PT30M gives 1800000. P and T only reset
        /// the pending number, M always means minutes, and a '-' anywhere negates the total.
        /// </summary>
        private static double ParseDurationMillis(string duration)
        {
            if (string.IsNullOrEmpty(duration)) return 0;
            double total = 0;
            long num = 0;
            int sign = 1;
            foreach (char c in duration)
            {
                if (c == '-') sign = -1;
                else if (char.IsDigit(c)) num = num * 10 + (c - '0');
                else
                {
                    switch (char.ToUpperInvariant(c))
                    {
                        case 'W': total += num * 604800000.0; break;
                        case 'D': total += num * 86400000.0; break;
                        case 'H': total += num * 3600000.0; break;
                        case 'M': total += num * 60000.0; break;
                        case 'S': total += num * 1000.0; break;
                    }
                    num = 0;
                }
            }
            return sign * total;
        }
    }
}
