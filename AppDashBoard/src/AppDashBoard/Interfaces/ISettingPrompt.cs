/*
 * Declares a location prompt, an awaitable nullable-bool check of location services, and a
 * settable EventHandler<bool> property rather than an event.
 */
using System;
using System.Threading.Tasks;

namespace AppDashBoard.Interfaces
{
    public interface ISettingPrompt
    {
        void Location();

        Task<bool?> CheckLocationServices();

        EventHandler<bool> GpsSettingCallback { get; set; }
    }
}
