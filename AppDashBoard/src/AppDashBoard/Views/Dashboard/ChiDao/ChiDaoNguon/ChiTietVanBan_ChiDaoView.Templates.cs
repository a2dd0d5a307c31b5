using Xamarin.Forms;

namespace AppDashBoard.Views.Dashboard.ChiDao.ChiDaoNguon
{
    /// <summary>
    /// The joins between the pieces of ChiTietVanBan_ChiDaoView: the row templates that
    /// InitializeComponent names, built from the attachment row of DocumentFileTemplate (the
    /// document's files), the history row of HistoryTemplate and the file row of HistoryFileTemplate
    /// (the history row's files).
    /// </summary>
    public partial class ChiTietVanBan_ChiDaoView
    {
        /// <summary>The file rows read the page's view model through this list.</summary>
        private View ListFile => listQuaTrinh;

        private sealed class TepDinhKemTemplate
        {
            internal ChiTietVanBan_ChiDaoView root;
            internal object[] parentValues;
            internal object LoadDataTemplate() => new TapTinDinhKemTemplate { root = root }.LoadDataTemplate();
        }

        private sealed class QuaTrinhTemplate
        {
            internal ChiTietVanBan_ChiDaoView root;
            internal object[] parentValues;
            internal object LoadDataTemplate() => new ProcessItemTemplate { root = root }.LoadDataTemplate();
        }

        private sealed partial class ProcessItemTemplate
        {
            internal ChiTietVanBan_ChiDaoView root;
        }

        private sealed class FileItemTemplate
        {
            internal ChiTietVanBan_ChiDaoView root;
            internal object LoadDataTemplate() => root.CreateFileItemTemplate().CreateContent();
        }
    }
}
