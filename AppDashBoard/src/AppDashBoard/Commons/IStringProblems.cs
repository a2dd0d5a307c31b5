/*
 * Declares string helpers for Base64, MIME lookup, Unicode removal, image URLs, file-list
 * splitting and capitalising; several repeat ICommon signatures, but SplitStringToListFile here
 * has no default arguments.
 */
using System.Collections.Generic;

namespace AppDashBoard.Commons
{
    public interface IStringProblems
    {
        string DecodeFrom64(string encodedData);

        string EncodeTo64(string toEncode);

        string GetTypeMime(string str);

        string RemoveUnicode(string text);

        string ReplaceImg(string url);

        List<string> SplitStringToListFile(string strFile, string[] arrSplit, string urlSub);

        string FirstCharToUpper(string input);
    }
}
