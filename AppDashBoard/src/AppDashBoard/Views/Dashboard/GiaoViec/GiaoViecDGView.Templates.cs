using Xamarin.Forms;

namespace AppDashBoard.Views.Dashboard.GiaoViec
{
    /// <summary>
    /// The joins between the pieces of GiaoViecDGView: the list's row loader (the row is
    /// GiaoViecItemTemplate in .2) and the two attachment rows it names, built from the
    /// attachment templates of .3 (task files) and .4 (report files).
    /// </summary>
    public partial class GiaoViecDGView
    {
        private object LoadDataTemplate() => new GiaoViecItemTemplate { root = this }.LoadDataTemplate();

        private sealed partial class GiaoViecItemTemplate
        {
            internal GiaoViecDGView root;
        }

        private sealed class FileGiaoViecItemTemplate
        {
            internal GiaoViecDGView root;
            internal object LoadDataTemplate() => root.CreateTapTinDinhKiemTemplate().CreateContent();
        }

        private sealed class FileBaoCaoItemTemplate
        {
            internal GiaoViecDGView root;
            internal object LoadDataTemplate() => root.CreateTepDinhKemTemplate().CreateContent();
        }
    }
}
