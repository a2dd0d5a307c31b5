/*
 * Builds this page from its XAML at runtime, then stores the StackLayout and ListView named there
 * in fields for the rest of the partial class to use.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.Iso
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [XamlFilePath("Views\\Dashboard\\Iso\\Iso_DetailView.xaml")]
    public partial class Iso_DetailView : ContentPage
    {
        private StackLayout chiTiet;

        private ListView listQuaTrinh;

		private void __InitComponentRuntime()
		{
			// The XAML has to load first, because the named elements only exist after it runs, so
			// the lookups below would find nothing otherwise.
			global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(Iso_DetailView));
			chiTiet = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>((global::Xamarin.Forms.Element) this, "chiTiet");
			listQuaTrinh = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ListView>((global::Xamarin.Forms.Element) this, "listQuaTrinh");
		}
    }
}
