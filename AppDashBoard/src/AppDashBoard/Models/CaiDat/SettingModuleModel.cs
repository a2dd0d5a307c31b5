/*
 * Plain per-module setting row whose quaHan, conHan and tong are strings initialised to "0", so
 * they are not null unless a caller sets them so.
 */
namespace AppDashBoard.Models.CaiDat
{
    public class SettingModuleModel
    {
        public string key { get; set; }
        public string keyModule { get; set; }
        public string tenModule { get; set; }
        public bool used { get; set; }
        public string userName { get; set; }
        public string donviID { get; set; }
        public string quaHan { get; set; } = "0";
        public string conHan { get; set; } = "0";
        public string tong { get; set; } = "0";
    }
}
