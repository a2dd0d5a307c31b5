/*
 * Passes the string helpers through to a private Common instance built with null arguments. Only
 * FirstCharToUpper does its own work.
 */
using System.Collections.Generic;

namespace AppDashBoard.Commons
{
    /// <summary>
    /// The string helpers of Common, for services that Common itself depends on.
    /// </summary>
    public class StringProblems : IStringProblems
    {
        private readonly Common common = new Common(null, null);

        public string DecodeFrom64(string encodedData) => common.DecodeFrom64(encodedData);
        public string EncodeTo64(string toEncode) => common.EncodeTo64(toEncode);
        public string GetTypeMime(string str) => common.GetTypeMime(str);
        public string RemoveUnicode(string text) => common.RemoveUnicode(text);
        public string ReplaceImg(string url) => common.ReplaceImg(url);
        public List<string> SplitStringToListFile(string strFile, string[] arrSplit, string urlSub) => common.SplitStringToListFile(strFile, arrSplit, urlSub);

        public string FirstCharToUpper(string input)
        {
            if (string.IsNullOrEmpty(input)) return input;
            // Only the first character changes, using the current culture: "abc" gives "Abc", and
            // "ABC" stays "ABC".
            return char.ToUpper(input[0]) + input.Substring(1);
        }
    }
}
