/*
 * Declares bool checks on strings, plus a MIME lookup that reports through an out flag whether the
 * type is an image.
 */
namespace AppDashBoard.Commons
{
    public interface ICheckDataType
    {
        bool IsNumber(string number);
        bool IsPhoneNumber(string number);
        bool IsValidEmail(string email);
        bool CheckDocument(string typefile);
        string GetTypeMimeAndCheckImageType(string str,out bool isImage);
    }
}
