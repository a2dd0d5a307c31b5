using System.Runtime.CompilerServices;
using Xamarin.Forms.Xaml.Diagnostics;
namespace AppDashBoard.Views.Dashboard{
[global::Xamarin.Forms.Xaml.XamlFilePathAttribute("Views\\Dashboard\\Dashboard_MainView.xaml")]
[global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
public partial class Dashboard_MainView : global::Xamarin.Forms.ContentPage{
}}
