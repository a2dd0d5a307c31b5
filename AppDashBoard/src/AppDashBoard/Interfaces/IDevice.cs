/*
 * Declares identifier lookups and a timer that is started with a Func<bool> callback and an init
 * flag, and stopped by a separate call.
 */
using System;
using System.Threading.Tasks;

namespace AppDashBoard.Interfaces
{
    public interface IDevice
    {
        Task<string> GetIdentifier();

        string GetInstanceID();

        void StartTimer(Func<bool> callback, bool isInit);

        void StopTimer();
    }
}
