using FFImageLoading;
using FFImageLoading.Transformations;
using FFImageLoading.Work;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Plugin.Media;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppDashBoard.Controls;

namespace AppDashBoard.Views.Dashboard.GiaoViec
{
    public partial class GiaoViecDBCView : SearchPage
    {
    }
}
