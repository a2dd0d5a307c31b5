namespace AppDashBoard.Styles {
    
    
    public partial class FontsResourceDictionary : global::Xamarin.Forms.ResourceDictionary {
        
        public FontsResourceDictionary() {
            this.InitializeComponent();
        }
    }
}
