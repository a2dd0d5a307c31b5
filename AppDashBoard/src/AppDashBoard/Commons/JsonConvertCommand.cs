/*
 * Parses JSON replies with Newtonsoft.Json into one T, a List<T> or an ObservableCollection<T>,
 * and logs any parse error through WriteLogApp instead of throwing.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace AppDashBoard.Commons
{
    /// <summary>
    /// Parses a service reply. An empty or unreadable reply gives an empty list, or the default
    /// for one item.
    /// </summary>
    public static class JsonConvertCommand<T>
    {
        public static T JsonToItem(string json)
        {
            try
            {
                // A blank reply skips the parser, and a JSON null literal also ends up as
                // default(T).
                return string.IsNullOrWhiteSpace(json) ? default(T) : JsonConvert.DeserializeObject<T>(json);
            }
            catch (Exception ex)
            {
                // nameof(JsonConvertCommand<T>) gives "JsonConvertCommand", without the type
                // argument.
                WriteLogApp.ExceptionLog(ex, nameof(JsonConvertCommand<T>), nameof(JsonToItem));
                return default(T);
            }
        }

        public static List<T> JsonToList(string json)
        {
            try
            {
                // The ?? covers a reply of the literal null, which the parser turns into a null
                // list.
                return string.IsNullOrWhiteSpace(json) ? new List<T>() : JsonConvert.DeserializeObject<List<T>>(json) ?? new List<T>();
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, nameof(JsonConvertCommand<T>), nameof(JsonToList));
                return new List<T>();
            }
        }

        /// <summary>
        /// Always a new collection, never null, because JsonToList never returns null.
        /// </summary>
        public static ObservableCollection<T> JsonToObservableCollection(string json) => new ObservableCollection<T>(JsonToList(json));
    }
}
