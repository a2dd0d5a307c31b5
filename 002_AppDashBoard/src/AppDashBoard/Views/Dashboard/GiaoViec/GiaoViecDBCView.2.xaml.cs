using FFImageLoading;
using FFImageLoading.Transformations;
using FFImageLoading.Work;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Plugin.Media;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppDashBoard.Controls;
using AppDashBoard.Service;
using AppDashBoard.Model;
using AppDashBoard.Handler;
using AppDashBoard.Language;
using AppDashBoard.Native;
using AppDashBoard.ViewModel;

namespace AppDashBoard.Views.Dashboard.GiaoViec
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GiaoViecDBCView : SearchPage
    {
    }
}
