/*
 * Holds one row with a TotalCount that may be null, nullable dates and an attachment list.
 * Lst_FileDinhKem is the only member routed through the inherited SetProperty, so changes to the
 * other members run no code.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace AppDashBoard.Models.ChiDao
{
    public class ThongKeChiDaoList_Model : ObservableProperty
    {
        private List<FileDinhKem> _lstFileDinhKem;
        public int? TotalCount { get; set; }
        public long VanBanDenID { get; set; }
        public string SoDen { get; set; }
        public DateTime? NgayDen { get; set; }
        public string NoiPhatHanh { get; set; }
        public string NoiDung { get; set; }
        public DateTime? NgayChiDao { get; set; }
        public DateTime? HanXuLy { get; set; }
        public string NguoiChiDao { get; set; }
        public string NguoiThucHien { get; set; }
        public string TrangThai { get; set; }
        public string ButPhe { get; set; }
        public string DinhKem { get; set; }
        public string SoVanBan { get; set; }
        public DateTime? NgayVanBan { get; set; }

        /// <summary>
        /// Replacing the list goes through SetProperty, but changing items in the existing
        /// List&lt;T&gt; raises no collection events.
        /// </summary>
        public List<FileDinhKem> Lst_FileDinhKem
        {
            get => _lstFileDinhKem;
            set => SetProperty(ref _lstFileDinhKem, value);
        }
    }
}
