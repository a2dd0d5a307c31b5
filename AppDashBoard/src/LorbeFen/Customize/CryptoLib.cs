/*
 * Encrypts strings with Triple DES and decrypts them again using the same key string. FnEncrypt
 * turns text into URL-safe Base64 ciphertext, and FnDecrypt undoes those steps in reverse order.
 * Both log any failure through AppSettings and return null rather than throwing.
 */
using App.Config;
using AppDashBoard.Commons;
using System;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace LorbeFen.Customize
{
    public class CryptoLib
    {
        public CryptoLib()
        {
        }


        #region  Hàm giải mã và mã hoá cổ điển
        public static string FnEncrypt(string chuoicantrathu, string khoabimat)
        {
            try
            {
                byte[] plainbytes = Encoding.UTF8.GetBytes(chuoicantrathu);

                // The key is the raw UTF-8 bytes of the secret, so it must encode to a length
                // Triple DES accepts (16 or 24 bytes); otherwise setting Key throws and the method
                // returns null.
                var pass = Encoding.UTF8.GetBytes(khoabimat);
                var tripledes = new TripleDESCryptoServiceProvider();
                tripledes.Key = pass;
                tripledes.Mode = CipherMode.ECB;
                tripledes.Padding = PaddingMode.PKCS7;
                var crypto = tripledes.CreateEncryptor();
                plainbytes = crypto.TransformFinalBlock(plainbytes, 0, plainbytes.Length);

                String tt = Convert.ToBase64String(plainbytes);
                // URL-encoding escapes the '+', '/' and '=' characters that Base64 can produce, so
                // the result fits in a query string.
                tt = WebUtility.UrlEncode(tt);
                return tt;
            }
            catch (Exception ex)
            {
                AppSettings.LogError(ex);
                return null;
            }

        }

        public static string FnDecrypt(string chuoicanmohoa, string khoabimat)
        {

            try
            {
                // Undo the URL encoding first; an unencoded '+' would decode to a space here.
                chuoicanmohoa = WebUtility.UrlDecode(chuoicanmohoa);
                byte[] plainbytes = Convert.FromBase64String(chuoicanmohoa);

                var pass = Encoding.UTF8.GetBytes(khoabimat);
                var tripledes = new TripleDESCryptoServiceProvider();
                tripledes.Key = pass;
                tripledes.Mode = CipherMode.ECB;
                tripledes.Padding = PaddingMode.PKCS7;
                var crypto = tripledes.CreateDecryptor();
                plainbytes = crypto.TransformFinalBlock(plainbytes, 0, plainbytes.Length);

                return Encoding.UTF8.GetString(plainbytes);
            }
            catch (Exception ex)
            {

                AppSettings.LogError(ex);
                return null;
            }

        }

        #endregion
    }
}
