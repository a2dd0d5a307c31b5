/*
 * Holds the app's fixed settings as compile-time constants: service endpoints, push-messaging and
 * map keys, crash-reporting keys and unit codes. It also holds four static date strings that give
 * the range from the start of the current year to today, in two formats. Static initializers run
 * once, when the class is first used, so those dates are fixed at that moment.
 */
namespace App.Config
{
    public class CommonUrl
    {
        /// <summary>
        /// Firebase Cloud Messaging's legacy HTTP send endpoint, which goes with the server key and
        /// sender ID below.
        /// </summary>
        public const string Url_Firebase = "https://fcm.googleapis.com/fcm/send";
        public const string API_Key = "YOUR_FIREBASE_SERVER_KEY";
        public const string SenderID = "YOUR_FIREBASE_SENDER_ID";
        public const string GoogleMapsApiKey = "YOUR_GOOGLE_MAPS_API_KEY";
        /// <summary>
        /// Default map position in decimal degrees.
        /// </summary>
        public const double LatitudeCurrent = 10.6632623;
        public const double LongitudeCurrent = 106.6938826;

        /// <summary>
        /// These addresses share one host and path prefix, so moving the server means editing each
        /// of them.
        /// </summary>
        public const string Url_Api = "http://portal.example/App.AlteZa/ServiceAPI";
        public const string Url_UploadFile = "http://portal.example/App.AlteZa/WebSite/Support/receiTypeFileFromApp";
        public const string Url_UploadImg = "http://portal.example/App.AlteZa/WebSite/upload.ashx";
        public const string Url_Web = "http://portal.example/App.AlteZa/website/";
        public const string Url_Realtime = "http://portal.example/App.AlteZa/ServiceRealtime";
        public const string Url_Alfresco = "http://portal.example/App.AlteZa/Service_QLXD/api/UploadFileAlfrescoFTP";

        public const string Url_Api_QLXayDung= "http://portal.example/App.AlteZa/Service_QLXD";
        public const string Url_Api_DGHL= "http://portal.example/App.AlteZa/ServiceDGHL";

        public const string Url_MGHaiLong = "https://danhgiahailong.hochiminhcity.gov.vn";
        public const string UserName_MGHaiLong = "district.user";

        public const string UserName_DatDai = "land.user";

        //van ban 
        public const string Url_VanBan = "https://documents.example";
        /// <summary>
        /// Kept in user:password form, the pair that HTTP Basic authentication encodes in Base64.
        /// </summary>
        public const string AuthVanBan = "YOUR_USERNAME:YOUR_PASSWORD";

        //Ho so
        public const string Url_HoSo = "https://documents.example/vi-dashboard-api-1.0";

        //TCHS
        public const string Url_TCHS = "https://dichvucong.hochiminhcity.gov.vn/icloudgate/version4/restapi/onegate/";

        //TTQH
        public const string Url_TTQH = "https://thongtinquyhoach.hochiminhcity.gov.vn/ban-do-quy-hoach";

        public const string MaDonVi = "11.98.H29";
        public const string MaQuanHuyen = "786";
        public const string TenQuanHuyen = "Huyện Mẫu";
        public const int DonVi_DatDai = 12292;

        public const string AndroidAppCenterKey_TT = "YOUR_ANDROID_APPCENTER_KEY";
        public const string iOSAppCenterKey_TT = "YOUR_IOS_APPCENTER_KEY";

        //lay du lieu
        public static string tuNgay = System.DateTime.Now.Year.ToString() + "-01-01";
        public static string denNgay = string.Format("{0:yyyy-MM-dd}", System.DateTime.Now);

        /// <summary>
        /// Same range in day-first form; the year start has a literal slash between its parts.
        /// </summary>
        public static string tuNgayVB = "01/01/" + System.DateTime.Now.Year.ToString();
        /// <summary>
        /// Here "/" in the format string is the current culture's date separator, so its output can
        /// differ from the literal slashes above.
        /// </summary>
        public static string denNgayVB = System.DateTime.Now.ToString("dd/MM/yyyy");
    }
}
