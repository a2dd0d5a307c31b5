using Xamarin.Forms;

namespace AppDashBoard.Views.Dashboard.GiaoViec
{
    /// <summary>
    /// The joins between the pieces of GiaoViec_DetailView: the named layouts that
    /// InitializeComponent fills, and the row templates it names, built from the history row
    /// (ProcessItemTemplate, HistoryTemplate), the file rows of FileTemplates and the attachment
    /// row of HistoryFileTemplate (AttachmentItemTemplate, the history row's files).
    /// </summary>
    public partial class GiaoViec_DetailView
    {
        private StackLayout listGiaoViec, fileGiaoViec, fileBaoCao, listQuaTrinh;

        private sealed class QuaTrinhTemplate
        {
            internal GiaoViec_DetailView root;
            internal object LoadDataTemplate() => new ProcessItemTemplate { root = root }.LoadDataTemplate();
        }

        private sealed partial class ProcessItemTemplate
        {
            internal GiaoViec_DetailView root;
            internal object[] parentValues;
        }

        private sealed class AttachmentItemTemplate
        {
            internal GiaoViec_DetailView root;
            internal object[] parentValues;
            internal object LoadDataTemplate() => root.CreateAttachmentTemplate().CreateContent();
        }

        private sealed class FileGiaoViecTemplate
        {
            internal GiaoViec_DetailView root;
            internal object LoadDataTemplate() => root.CreateFileGiaoViecTemplate().CreateContent();
        }

        private sealed class FileBaoCaoTemplate
        {
            internal GiaoViec_DetailView root;
            internal object LoadDataTemplate() => root.CreateFileBaoCaoTemplate().CreateContent();
        }
    }
}
