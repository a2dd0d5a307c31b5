/*
 * A dictionary of header names to values; HttpService.DefaultRequest copies them onto a request.
 */
using System.Collections.Generic;

namespace AppDashBoard.Services.Http
{
    public class Headers : Dictionary<string, string>
    {
        public Headers()
        {
        }

        public Headers(IDictionary<string, string> dictionary) : base(dictionary)
        {
        }
    }
}
