using AppDashBoard.CustomRenderers;
using AppDashBoard.CustomRenderers.Bases;
using AppDashBoard.Model.CustomObject;
using AppDashBoard.Model.DataObject;
using AppDashBoard.Model.ExternalObject;
using AppDashBoard.Model.RequestObject;
using AppDashBoard.Service;
using AppDashBoard.Views.Bases;
using Newtonsoft.Json;
using Plugin.Clipboard;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Chats
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ChatingPrivatedView : KeyboardResizingAwareContentPage
	{
	}
}
