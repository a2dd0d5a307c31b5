/*
 * Holds stateless checks on strings: whether a value is a number, a phone number or an e-mail
 * address, whether a file name or extension is an image, and which MIME type goes with an
 * extension. TypeDocument takes a file name or path whose extension includes the dot, while
 * CheckDocument and GetTypeMimeAndCheckImageType take a bare extension such as png with no dot, so
 * callers must pass the matching form. Nothing is stored between calls, so the methods can be
 * called in any order.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;

namespace AppDashBoard.Commons
{
    /// <summary>
    /// Lớp helper chung dùng cho hệ thống
    /// </summary>
    public class CheckDataType : ICheckDataType
    {        

        /// <summary>
        /// Kiểm tra dữ liệu có phải là số hay không
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public bool IsNumber(string number)
        {
            // Null or empty input returns false before parsing is tried.
            if (string.IsNullOrEmpty(number))
                return false;
            double phone;

            // double.TryParse uses the current culture and accepts signs, decimals and exponents,
            // so input such as 1e3 or -5 counts as a number.
            return double.TryParse(number, out phone);
        }

        /// <summary>
        /// Kiểm tra dữ liệu là số điện thoại
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public bool IsPhoneNumber(string number)
        {
            // The length must be exactly ten characters before parsing, so 0912345678 passes while
            // a nine- or eleven-digit value returns false without being parsed.
            if (string.IsNullOrEmpty(number) || number.Length != 10)
                return false;
            double phone;
            return double.TryParse(number, out phone);
        }

        /// <summary>
        /// Kiểm tra dữ liệu email
        /// </summary>
        /// <param name="email"></param>
        /// <returns></returns>
        public bool IsValidEmail(string email)
        {
            if (string.IsNullOrEmpty(email))
                return false;
            return Regex.Match(email.ToString(), @"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,3})+)$").Success;
        }

        /// <summary>
        /// Kiểm tra xem đối tượng truyền vào có phải là hình ảnh không
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public bool TypeDocument(string file)
        {
            if (string.IsNullOrEmpty(file))
                return false;

            bool isFile;
            // Path.GetExtension keeps the leading dot, and ToLower makes the test
            // case-insensitive, so photo.JPG gives .jpg and returns true, while a name with no
            // extension gives an empty string and returns false.
            string ext = Path.GetExtension(file).ToLower();

            if (ext == ".jpg" || ext == ".jpeg" || ext == ".png")
            {
                isFile = true;
            }
            else
            {
                isFile = false;
            }

            return isFile;
        }

        public bool CheckDocument(string typefile)
        {
            bool isFile = false;
            // Expects a non-null bare extension; ToLower lets PNG and png be treated alike.
            string ext = typefile.ToLower();

            // The result is true when the extension is not jpg, jpeg or png: pdf gives true and
            // JPEG gives false.
            if (ext != "jpg" && ext != "jpeg" && ext != "png" )
            {
                isFile = true;
            }

            return isFile;
        }

        /// <summary>
        /// Lấy kiểu MIME theo phần mở rộng tệp và kiểm tra có phải là hình ảnh (jpg, jpeg, png) không
        /// </summary>
        /// <param name="str"></param>
        /// <param name="isImage"></param>
        /// <returns></returns>
        public string GetTypeMimeAndCheckImageType(string str, out bool isImage)
        {
            // The out flag is reset first so it is false on every path that matches no image case.
            isImage = false;
            string result = "";
            // The match is exact and case-sensitive, so JPG or .jpg hit no case and leave both the
            // result and the flag at their defaults.
            switch (str)
            {
                case "jpg":
                    {
                        // Image cases set only the flag and leave result as an empty string.
                        isImage = true;
                        break;
                    }
                case "jpeg":
                    {
                        isImage = true;
                        break;
                    }
                case "png":
                    {
                        isImage = true;                        
                        break;
                    }
                case "docx":
                    {
                        result = "application/vnd.openxmlformats-officedocument.wordprocessingml.document";
                        break;
                    }
                case "xml":
                    {
                        result = "application/xml";
                        break;
                    }
                case "pdf":
                    {
                        result = "application/pdf";
                        break;
                    }
                case "doc":
                    {
                        result = "application/msword";
                        break;
                    }
                case "xlsx":
                    {
                        result = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
                        break;
                    }
                case "xlsb":
                    {
                        result = "application/vnd.ms-excel.sheet.binary.macroenabled.12";
                        break;
                    }
                case "xltx":
                    {
                        result = "application/vnd.openxmlformats-officedocument.spreadsheetml.template";
                        break;
                    }
                case "ppt":
                    {
                        result = "application/vnd.ms-powerpoint";
                        break;
                    }
                case "xls":
                    {
                        result = "application/vnd.ms-excel";
                        break;
                    }
                case "txt":
                    {
                        result = "text/plain";
                        break;
                    }
                case "mp3":
                    {
                        result = "audio/mp3";
                        break;
                    }
                case "mp4":
                    {
                        result = "video/mp4";
                        break;
                    }
            }

            // An empty string comes back both for images and for unknown extensions, so callers
            // tell them apart by isImage.
            return result;
        }
    }
}
