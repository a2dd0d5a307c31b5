/*
 * Holds the editable state of one decision. Number, suffix, LoaiQuyetDinh, content and date go
 * through SetProperty, while ID, Medias and TepDinhKemQuyetDinh are plain auto-properties.
 * TapTinXuLy is a separate name-and-URL pair.
 */
using AppDashBoard.Models;
using ShareXayDung.Models;
using System;
using System.Collections.Generic;

namespace QLXayDungModule.Models
{
    public class XuLyLapQuyetDinhModel : ObservableProperty
    {
        public int ID { get; set; }
        /// <summary>
        /// This list is not initialized here, so it stays null until a caller assigns one.
        /// </summary>
        public List<CameraQLXDModel> Medias { get; set; }
        public string TepDinhKemQuyetDinh { get; set; }
        /// <summary>
        /// The decision number is an int, and any text suffix is kept separately in
        /// SufixSoQuyetDinh.
        /// </summary>
        private int _soQuyetDinh;
        public int SoQuyetDinh
        {
            get { return _soQuyetDinh; }
            set
            {
                SetProperty(ref _soQuyetDinh, value);
            }
        }
        private string _sufixSoQuyetDinh;
        public string SufixSoQuyetDinh
        {
            get { return _sufixSoQuyetDinh; }
            set
            {
                SetProperty(ref _sufixSoQuyetDinh, value);
            }
        }
        private DM_LoaiQuyetDinh _loaiQuyetDinh;
        public DM_LoaiQuyetDinh LoaiQuyetDinh
        {
            get { return _loaiQuyetDinh; }
            set
            {
                SetProperty(ref _loaiQuyetDinh, value);
            }
        }
        private string _noiDungXuLy;
        public string NoiDungXuLy
        {
            get { return _noiDungXuLy; }
            set
            {
                SetProperty(ref _noiDungXuLy, value);
            }
        }
        /// <summary>
        /// This date is not nullable, so an unset value reads as DateTime.MinValue.
        /// </summary>
        private DateTime _ngayXuLy;
        public DateTime NgayXuLy
        {
            get { return _ngayXuLy; }
            set
            {
                SetProperty(ref _ngayXuLy, value);
            }
        }
    }
    public class TapTinXuLy
    {
        public string NameFile { get; set; }
        public string UrlFile { get; set; }
    }
}
