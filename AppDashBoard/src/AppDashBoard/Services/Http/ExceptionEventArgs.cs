/*
 * Carries an exception together with the URL of the failed request to ConnectionFailed handlers.
 */
using System;

namespace AppDashBoard.Services.Http
{
    public class ExceptionEventArgs
    {
        public ExceptionEventArgs(Exception exception, string url)
        {
            Exception = exception;
            URL = url;
        }

        public Exception Exception { get; private set; }

        public string URL { get; private set; }
    }
}
