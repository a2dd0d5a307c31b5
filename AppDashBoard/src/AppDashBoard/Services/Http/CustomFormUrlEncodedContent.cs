/*
 * Builds an application/x-www-form-urlencoded request body from name/value pairs whose values may
 * be any object, not only strings. GetContentByteArray joins each pair as key=value with & between
 * pairs. Encode turns each key or value into text and URL-encodes it, and the resulting UTF-8
 * bytes go to the ByteArrayContent base.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Xamarin.Forms;

namespace AppDashBoard.Services.Http
{
    public class CustomFormUrlEncodedContent : ByteArrayContent
    {
        public CustomFormUrlEncodedContent(IEnumerable<KeyValuePair<string, object>> nameValueCollection) :
            base(GetContentByteArray(nameValueCollection))
        {
            Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
        }

        private static byte[] GetContentByteArray(IEnumerable<KeyValuePair<string, object>> nameValueCollection)
        {
            // This runs inside the base constructor call, so a null collection throws before any
            // content exists.
            if (nameValueCollection == null)
            {
                throw new ArgumentNullException("nameValueCollection");
            }
            var content = new StringBuilder();


            foreach (var item in nameValueCollection)
            {
                // The separator goes before every pair except the first. For example, ("a","x y")
                // followed by ("b",null) gives a=x+y&b=.
                if (content.Length > 0)
                {
                    content.Append('&');
                }

                content.Append(Encode(item.Key));
                content.Append('=');
                content.Append(Encode(item.Value));
            }

            return Encoding.UTF8.GetBytes(content.ToString());
        }

        private static string Encode(object data)
        {
            var rs = string.Empty;
            // DateTime values are written with a fixed month/day/year hour:minute pattern instead
            // of their default ToString.
            if (data is DateTime)
            {
                rs = ((DateTime)data).ToString("MM/dd/yyyy HH:mm");
            }
            else
            {
                rs = data?.ToString();
            }

            // Null or empty text encodes as nothing, which leaves just key=.
            if (string.IsNullOrEmpty(rs))
            {
                return string.Empty;
            }

            return WebUtility.UrlEncode(rs).Replace("%20", "+");
        }
    }
}
