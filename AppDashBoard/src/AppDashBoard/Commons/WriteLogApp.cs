using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace AppDashBoard.Commons
{
    /// <summary>
    /// Logs a caught exception with the class and method it was caught in.
    /// </summary>
    public static class WriteLogApp
    {
        public static void ExceptionLog(Exception ex, string className, string methodName)
        {
            Debug.WriteLine($"[{className}.{methodName}] {ex}");
            Crashes.TrackError(ex, new Dictionary<string, string> { { "Class", className }, { "Method", methodName } });
        }
    }
}
