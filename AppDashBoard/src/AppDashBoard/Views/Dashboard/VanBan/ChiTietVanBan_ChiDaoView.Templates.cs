using Xamarin.Forms;

namespace AppDashBoard.Views.Dashboard.VanBan
{
    /// <summary>
    /// The joins between the pieces of ChiTietVanBan_ChiDaoView: the constructor, the named views
    /// that InitializeComponent fills, and the row templates it names, built from the attachment
    /// row of DocumentFileTemplate, the history row of HistoryTemplate and the history row's file row
    /// (HistoryFileTemplate).
    /// </summary>
    public partial class ChiTietVanBan_ChiDaoView
    {
        private Button btnXuLy;
        private ListView listQuaTrinh;

        public ChiTietVanBan_ChiDaoView()
        {
            InitializeComponent();
        }

        private sealed class FileDinhKemTemplate
        {
            internal ChiTietVanBan_ChiDaoView root;
            internal object[] parentValues;
            internal object LoadDataTemplate() => root.TaoMauTinDinhKem().CreateContent();
        }

        private sealed class QuaTrinhTemplate
        {
            internal ChiTietVanBan_ChiDaoView root;
            internal object[] parentValues;
            internal object LoadDataTemplate() => root.CreateChiDaoCell();
        }

        private sealed partial class ChiDaoItemTemplate { }

        private object CreateFileDinhKemCell() =>
            new ChiDaoItemTemplate.AttachmentItemTemplate { root = this, parentValues = new object[0] }.LoadDataTemplate();
    }
}
