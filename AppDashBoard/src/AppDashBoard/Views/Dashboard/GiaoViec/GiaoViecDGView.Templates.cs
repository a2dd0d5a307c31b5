using Xamarin.Forms;

namespace AppDashBoard.Views.Dashboard.GiaoViec
{
    /// <summary>
    /// The joins between the pieces of GiaoViecDGView: the list's row loader (the row is
    /// GiaoViecItemTemplate in GiaoViecDGView.ItemTemplate) and the two attachment rows it names, built from the
    /// attachment templates of the TaskFileTemplate and ReportFileTemplate pieces.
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
