/*
 * Data entry with ID, MaLoai, TenLoai and MoTa; IsActive and BackColor are set through the base
 * SetProperty.
 */
namespace AppDashBoard.Models
{
    public class DMLoaiPA : ObservableProperty
    {
        public long ID { get; set; }
        public string MaLoai { get; set; }
        public string TenLoai { get; set; }
        public string MoTa { get; set; }

        private bool _isActive = false;
        public bool IsActive { get => _isActive; set => SetProperty(ref _isActive, value); }

        /// <summary>
        /// Starts from a fixed hex colour until a caller replaces it.
        /// </summary>
        private Xamarin.Forms.Color _backColor = Xamarin.Forms.Color.FromHex("#AAD6FF");
        public Xamarin.Forms.Color BackColor { get => _backColor; set => SetProperty(ref _backColor, value); }
    }
}
