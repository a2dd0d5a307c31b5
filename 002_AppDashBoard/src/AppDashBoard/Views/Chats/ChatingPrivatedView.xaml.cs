namespace AppDashBoard.Views.Chats {
    public partial class ChatingPrivatedView : AppDashBoard.CustomRenderers.KeyboardResizingAwareContentPage {
    }
}
