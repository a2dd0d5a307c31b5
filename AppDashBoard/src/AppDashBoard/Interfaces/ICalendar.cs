/*
 * Declares recurrence handling for Plugin.Calendars events: read a recurrence string, set a
 * recurrence until an end date, and delete an event with a bool result.
 */
using System;
using System.Threading.Tasks;
using Plugin.Calendars.Abstractions;

namespace AppDashBoard.Interfaces
{
    public interface ICalendar
    {
        string GetRecurring(CalendarEvent eventobj);

        Task SetRecurringCalendar(string loai, CalendarEvent eventobj, DateTime enddate);

        Task<bool> DeleteEvent(CalendarEvent eventobj);
    }
}
