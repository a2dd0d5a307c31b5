/*
 * Groups entries under a keyloai key with a visibility flag, and each entry carries a check flag.
 * isVisible, ObjectModel and isCheck go through the inherited SetProperty, while the other members
 * are plain auto-properties.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AppDashBoard.Models.ButPhe
{
    public class NguoiDung_PhongBan_Model : ObservableProperty
    {
        bool _isVisible;
        public string keyloai { get; set; }
        private List<ObjectNguoiDungPhongBanModel> _objectModel; 
        public bool isVisible { get => _isVisible; set => SetProperty(ref  _isVisible, value); }
        /// <summary>
        /// Assigning a new list goes through SetProperty, but items added to the existing
        /// List&lt;T&gt; raise no collection events.
        /// </summary>
        public List<ObjectNguoiDungPhongBanModel> ObjectModel { get => _objectModel; set => SetProperty(ref _objectModel, value); }
    }
    public class ObjectNguoiDungPhongBanModel: ObservableProperty
    {
        private bool _isCheck;
        public int NguoiDungID { get; set; }
        public long PhongBanID { get; set; }
        public string TenNguoiDungOrPhongBan { get; set; }
        public bool isCheck { get => _isCheck; set => SetProperty(ref _isCheck, value); }
    }
}
