using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models;
using AppDashBoard.Services.Files;
using AppDashBoard.ViewModels.Media;
using NugetNavigation;
using NugetNavigation.Mvvm;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.XuLyViPham.BaoCaoViPham
{
    public class ViPhamAddViewModel : ViewModelBase
    {
        #region ----- Constructor -----

        private readonly IFileServices fileServices;
        public ViPhamAddViewModel(INavigationService navigationService, IFileServices fileServices) : base(navigationService)
        {
            this.fileServices = fileServices;
            Baocao = new BaoCaoViPhamModel();
            DanhSachMedia = new ObservableCollection<CameraModel>();
            AddPic(0);
        }

        public override Task OnNavigationAsync(INavigationParameters parameters , NavigationType navigationType)
        {
            if (navigationType == NavigationType.New)
            {
                GetPhuong();
                GetLoaiViPham("1,2,4");
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        #endregion

        #region ----- Properties -----
        
        private string _thongTin;
        public string ThongTin
        {
            get { return _thongTin;}
            set { this.SetProperty(ref _thongTin, value);}
        }

        private string _noiDung;

        public string NoiDung
        {
            get { return _noiDung;}
            set { this.SetProperty(ref _noiDung, value);}
        }
        
        private ObservableCollection<CameraModel> _danhSachMedia;
        public ObservableCollection<CameraModel> DanhSachMedia
        {
            get { return _danhSachMedia; }
            set { this.SetProperty(ref _danhSachMedia, value); }
        }

        private CameraModel _itemMedia;
        public CameraModel ItemMedia
        {
            get => _itemMedia;
            set
            {
                this.SetProperty(ref _itemMedia, value);
                if (value == null) return;
                CameraSelect();
            }
        }

        public ICommand XemTapTin
        {
            get
            {
                return new Command<string>(async (tep) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    var parameter = new NavigationParameters();
                    var path = new List<string>();

                    if (!string.IsNullOrEmpty(tep))
                    {
                        foreach (var t in tep.Split('@'))
                        {
                            if (!string.IsNullOrEmpty(t))
                                path.Add("http://reports.example/portal/files/" + t);
                        }
                    }

                    parameter.Add("ImgURL", path);
                    parameter.Add("Loai", "Link");
                    parameter.Add("Pos", 0);
                    await NavigationService.NavigateToAsync(typeof(MediaViewModel), parameter);
                    IsBusy = false;
                });
            }
        }
        
        private void CameraSelect()
        {
            if (ItemMedia.IsUpload)
            {
                ItemMedia = null;
                return;
            }

            if (ItemMedia.IMGShow != "camera.png")
            {
                OptionCamera(ItemMedia.PicID);
            }
            else
            {
                Cam(ItemMedia.PicID);    
            }
            ItemMedia = null;
        }

        public Command MediaSelect => new Command<CameraModel>(((CameraModel ItemMedia) =>
            {
                if (ItemMedia.IsUpload)
                    return;

                if (ItemMedia.IMGShow != "camera.png")
                    OptionCamera(ItemMedia.PicID);
                else
                    Cam(ItemMedia.PicID);
            }
        ));

        private string _destFile = string.Empty;
        private async void OptionCamera(int picid)
        {
            var action = await Xamarin.Forms.Application.Current.MainPage.DisplayActionSheet("Chọn chức năng", "Hủy", null, "Xem", "Xóa");
            switch (action)
            {
                case "Xem":
                    XemMedia(picid);
                    break;
                case "Xóa":
                    XoaMedia(picid);
                    break;
                case "Hủy":
                    break;
            }
        }
        
        private async void Cam(int picid)
        {
            var action = await Xamarin.Forms.Application.Current.MainPage.DisplayActionSheet("Chọn chức năng", "Hủy", null, "Chụp hình", "Quay phim", "Album");
            switch (action)
            {
                case "Chụp hình":
                    TakePhoto(picid);
                    break;
                case "Quay phim":
                    TakeVideo(picid);
                    break;
                case "Album":
                    PhotoAlbum(picid);
                    break;
                case "Hủy":
                    break;
            }
        }
        
        private async void TakePhoto(int picid)
        {

            try
            {
                var CamRes = await App._common.TakePhoto();
                if (null != CamRes)
                {
                    AddPic(picid);
                    foreach (var item in DanhSachMedia)
                    {
                        if (item.PicID == picid)
                        {
                            item.IsUpload = true;
                            var URLImg = await fileServices.UploadFile(CamRes.Path ,null ,false);
                            if (!string.IsNullOrEmpty(URLImg))
                            {
                                item.IMGShow = "http://reports.example/portal/files/" + URLImg.Substring(1, URLImg.Length - 1);
                                item.UrlIMG = URLImg.Substring(1, URLImg.Length - 1);
                                item.IsUpload = false;
                            }
                            else
                            {
                                DanhSachMedia.Remove(item);
                            }
                        }
                    }
                   
                }
            }
            catch ( Exception e)
            {
                Console.WriteLine(e);
            }

        }
        
        private async void PhotoAlbum(int picid)
        {
            try
            {
                var CamRes = await App._common.PickPhoto();
                if (null != CamRes)
                {
                    AddPic(picid);
                    foreach (var item in DanhSachMedia)
                    {
                        if (item.PicID == picid)
                        {
                            item.IsUpload = true;
                            var URLImg = await fileServices.UploadFile(CamRes.Path ,null , false);
                            if (!string.IsNullOrEmpty(URLImg))
                            {
                                item.IMGShow = "http://reports.example/portal/files/" + URLImg.Substring(1, URLImg.Length - 1);
                                item.UrlIMG = URLImg.Substring(1, URLImg.Length - 1);
                                item.IsUpload = false;
                            }
                            else
                            {
                                DanhSachMedia.Remove(item);
                            }
                        }
                    }
                }
            }
            catch ( Exception e)
            {
                Console.WriteLine(e);
            }
        }
        
        private async void TakeVideo(int picid)
        {
            try
            {
                _destFile = CreateDirectoryHelper.CreateNewVideoPath();
                var VideoRes = await App._common.TakeVideo();
                if (null != VideoRes)
                {
                    AddPic(picid);
                    foreach (var item in DanhSachMedia)
                    {
                        if (item.PicID == picid)
                        {
                            item.IsUpload = true;
                            var sourcePath = await  App._dependency.MobileFeature().CompressVideo(VideoRes.Path, _destFile) ? _destFile : VideoRes.Path;
                            var URLVideo = await fileServices.UploadFile(sourcePath,"Video", true);
                            if (!string.IsNullOrEmpty(URLVideo))
                            {
                                item.IMGShow = "VideoClip.png";
                                item.UrlIMG = URLVideo.Substring(1, URLVideo.Length - 2);
                                item.IsUpload = false;
                            }
                            else
                            {
                                DanhSachMedia.Remove(item);
                            }
                        }
                    }
                    
                    
                }
            }
            catch (Exception)
            {
                Debugger.Break();
            }
        }

        private async void XemMedia(int picid)
        {
            if (IsBusy) return;
            IsBusy = true;
            var parameter = new NavigationParameters();
            var path = new List<string>();

            if (DanhSachMedia != null)
            {
                foreach (var t in DanhSachMedia)
                {
                    if (!string.IsNullOrEmpty(t.UrlIMG))
                        path.Add("http://reports.example/portal/files/" + t.UrlIMG);
                }
            }
            
            parameter.Add("ImgURL", path);
            parameter.Add("Loai", "Link");

            parameter.Add("Pos", picid - 1);
            await NavigationService.NavigateToAsync(typeof(MediaViewModel), parameter);
            IsBusy = false;
        }

        private void XoaMedia(int picid)
        {
            int index;
            index = 0;
            while (index < DanhSachMedia?.Count)
            {
                if (DanhSachMedia?.Count == 3 && !string.IsNullOrEmpty(DanhSachMedia.LastOrDefault().UrlIMG))
                {
                    if (DanhSachMedia[index].PicID == picid)
                    {
                        DanhSachMedia.RemoveAt(index);
                        AddPic(picid);
                    }
                }
                else
                {
                    if (DanhSachMedia[index].PicID == picid)
                        DanhSachMedia.RemoveAt(index);
                }
                
                DanhSachMedia[index].PicID = index + 1;
                index++;
            }
        }
        private void AddPic(int picid)
        {
            picid = picid + 1;
            if (DanhSachMedia.Count == 3) return;
            DanhSachMedia.Add(new CameraModel()
            {
                PicID = picid,
                IMGShow = "camera.png"
            });
        }

        #endregion
        
        #region  ==== Combobox =====

        private ObservableCollection<ListPhuong> _dmPhuongs;
        public ObservableCollection<ListPhuong> DmPhuongs
        {
            get { return _dmPhuongs; }
            set { SetProperty(ref _dmPhuongs, value); }
        }
        
        private ListPhuong _phuongItem;

        public ListPhuong PhuongItem
        {
            get => _phuongItem;
            set
            {
                this.SetProperty(ref _phuongItem, value);
                if (value == null) return;
                ChonPhuong();
            }
        }

        private ListDuong _duongItem;
        public ListDuong DuongItem
        {
            get => _duongItem;
            set
            {
                this.SetProperty(ref _duongItem, value);
                if (value == null) return;
                ChonDuong();
            }
        }

        private ObservableCollection<ListDuong> _dmDuongs;
        public ObservableCollection<ListDuong> DmDuongs
        {
            get { return _dmDuongs; }
            set { SetProperty(ref _dmDuongs, value); }
        }

        private string _diaDiem;
        public string DiaDiem
        {
            get { return _diaDiem; }
            set { SetProperty(ref _diaDiem, value); }
        }

        private ObservableCollection<GeoLocationRecive> _dsDuongPhuong;
        public ObservableCollection<GeoLocationRecive> DSDuongPhuong
        {
            get { return _dsDuongPhuong; }
            set { SetProperty(ref _dsDuongPhuong, value); }
        }
        
        private GeoLocationReciveClass GeoLocationClass { get; set; }

        private async Task<ObservableCollection<GeoLocationRecive>> GetLocationAsync()
        {
            try
            {
                var location = await Geolocation.GetLastKnownLocationAsync();

                if (location == null)
                {
                    location = await Geolocation.GetLocationAsync();
                }

                if (location != null)
                {
                    location.Accuracy = 50;
                    var lat = location.Latitude.ToString();
                    var lng = location.Longitude.ToString();
                    Baocao.GPS_lat = location.Latitude.ToString();
                    Baocao.GPS_lng = location.Longitude.ToString();

                    var list = await PhanAnhVPTTDb.GetLocation(lat, lng);
                    if (list != null)
                    {
                        GeoLocationClass = list;
                        return GeoLocationClass.ListDuongPhuong;
                    }

                    return null;
                }
                return null;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return null;
            }
        }

        private async void GetPhuong()
        {
            try
            {
                var Datas = await PhanAnhVPTTDb.GetPhuong();
                if (null != Datas)
                {
                    DmPhuongs = Datas;
                    
                    var locations = await GetLocationAsync();
                    foreach (var item in DmPhuongs)
                    {
                        if (item.PhuongID == locations?[0].MaPhuong)
                        {
                            PhuongItem = item;
                            await Task.Delay(500);
                            ChonPhuong(locations[0].ChonDuongID);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        private void ChonPhuong(int? duongid = null)
        {
            try
            {
                if (PhuongItem != null)
                {
                    Baocao.PhuongID = PhuongItem.PhuongID;
                    Baocao.TenPhuong = PhuongItem.TenPhuong;
                    
                    PhuongDaChon(PhuongItem.PhuongID, duongid);
                }
                
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        private void ChonDuong()
        {
            try
            {
                if (DuongItem != null)
                {
                    Baocao.DuongID = DuongItem.DuongID;
                    Baocao.TenDuong = DuongItem.TenDuong;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        private async void PhuongDaChon(int? phuongId, int? duongid = null)
        {
            try
            {
                var Datas = await PhanAnhVPTTDb.GetDuong(phuongId.ToString());
                if (null != Datas)
                {
                    DmDuongs = Datas;
                    if (duongid != null)
                    {
                        foreach (var item in DmDuongs)
                        {
                            if (item.DuongID == duongid)
                            {
                                DuongItem = item;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        #endregion

        #region ==== Hành Vi Vi Phạm ====

        private ObservableCollection<ListLoaiViPham> _dmLoaiViPham;
        public ObservableCollection<ListLoaiViPham> DmLoaiViPham
        {
            get { return _dmLoaiViPham; }
            set { SetProperty(ref _dmLoaiViPham, value); }
        }
        
        private ListLoaiViPham _itemHanhVi;
        public ListLoaiViPham ItemHanhVi
        {
            get => _itemHanhVi;
            set
            {
                this.SetProperty(ref _itemHanhVi, value);
            }
        }

        public Command ItemSelected => new Command((() =>
            {
                if(ItemHanhVi != null)
                    SelectItemHanhVi();
            })
        );
        
        private void SelectItemHanhVi()
        {
            try
            {
                Baocao.LoaiViPhamID = string.Empty;
                Baocao.TenLoaiViPham = string.Empty;
                foreach (var item in DmLoaiViPham)
                {
                    if (item.LoaiViPhamID == ItemHanhVi.LoaiViPhamID)
                    {
                        item.IsSelected = !item.IsSelected;
                        if (item.IsSelected)
                        {
                            item.Color = "#FF5722";
                            item.ColorTextHanhVi = Color.White;
                            item.Icon =  CheckIcon(item.Icon, true);
                        }
                        else
                        {
                            item.Color = "White";
                            item.ColorTextHanhVi = Color.Gray;
                            item.Icon =  CheckIcon(item.Icon, true);
                        }
                    }
                }

                foreach (var item in DmLoaiViPham)
                {
                    if (item.IsSelected)
                    {
                        Baocao.LoaiViPhamID += item.LoaiViPhamID.ToString() + ",";
                        Baocao.TenLoaiViPham += item.TenLoaiViPham + ",";
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private async void GetLoaiViPham(string loai)
        {
            try
            {
                var Datas = await PhanAnhVPTTDb.GetLoaiViPham(loai);
                if (null != Datas)
                {
                    var lvp = new ObservableCollection<ListLoaiViPham>();
                    for (var i = 0; i <= 2; i++)
                    {
                        Datas[i].Icon = CheckIcon(Datas[i].LoaiViPhamID.ToString() , false);
                        lvp.Add(Datas[i]);
                    }
                    DmLoaiViPham = new ObservableCollection<ListLoaiViPham>(lvp);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        #endregion
        
        #region ==== Gưi Báo Cáo ====

        public Command GuiTin => new Command(() =>
        {
            PostDataToServer();
        });

        private async void PostDataToServer()
        {
            if (IsBusy) return;
            IsBusy = true;
            try
            {
                
                if (DanhSachMedia.Count == 1)
                {
                    Baocao.URL1 = DanhSachMedia[0].UrlIMG;
                }else if (DanhSachMedia.Count == 2)
                {
                    Baocao.URL1 = DanhSachMedia[0].UrlIMG;
                    Baocao.URL2 = DanhSachMedia[1].UrlIMG;
                }
                else
                {
                    Baocao.URL1 = DanhSachMedia[0].UrlIMG;
                    Baocao.URL2 = DanhSachMedia[1].UrlIMG;
                    Baocao.URL3 = DanhSachMedia[2].UrlIMG;
                }
                
                Baocao.SoNha = DiaDiem;
                Baocao.ViTriLocation = $"{DiaDiem}, {Baocao.TenDuong}, {Baocao.TenPhuong}, Quận Bình Thạnh";
                Baocao.DienThoaiNguoiPhanAnh = ThongTin;
                Baocao.NoiDungPhanAnh = NoiDung;
                Baocao.Imei = await App._common.GetImei();
                if (Baocao.LoaiViPhamID != null && Baocao.TenLoaiViPham != null)
                {
                    Baocao.LoaiViPhamID = Baocao.LoaiViPhamID.Trim(',');
                    Baocao.TenLoaiViPham = Baocao.TenLoaiViPham.Trim(',');
                }
                Baocao.LoaiPhanAnh = "1";

                if (string.IsNullOrEmpty(Baocao.URL1) || Baocao.URL1 == "")
                {
                    App._common.Alert("Thông Báo", "Vui lòng thực hiện ít nhất 1 hình hoặc video", "Đóng");
                    IsBusy = false;
                    return;
                }
                
                if (string.IsNullOrEmpty(Baocao.SoNha) || Baocao.SoNha == "")
                {
                    App._common.Alert("Thông Báo", "Vui lòng nhập số nhà hoặc địa điểm vi phạm", "Đóng");
                    IsBusy = false;
                    return;
                }
                
                
                if (string.IsNullOrEmpty(Baocao.TenPhuong) || Baocao.TenPhuong == "")
                {
                    App._common.Alert("Thông Báo", "Vui lòng chọn phường", "Đóng");
                    IsBusy = false;
                    return;
                }
                
                
                if (string.IsNullOrEmpty(Baocao.TenDuong) || Baocao.TenDuong == "")
                {
                    App._common.Alert("Thông Báo", "Vui lòng chọn đường", "Đóng");
                    IsBusy = false;
                    return;
                }
                
                
                if (string.IsNullOrEmpty(Baocao.LoaiViPhamID) || Baocao.LoaiViPhamID == "")
                {
                    App._common.Alert("Thông Báo", "Vui lòng chọn hành vi vi phạm", "Đóng");
                    IsBusy = false;
                    return;
                }

                App._common.ShowLoading("Đang xử lý");
                var data = await PhanAnhVPTTDb.PostViPham(Baocao);
                if (data != null)
                {
                    App._common.HideLoading();
                    App._common.Alert("Gửi thành công", data.ThongBao, "Đóng");
                    await NavigationService.NavigateToAsyncWithPage(typeof(ViPhamDaGuiViewModel), null, 1);
                }
                else
                {
                    App._common.Alert("Gửi không thành công", $"Vui lòng thử lại sau", "Đóng");
                    App._common.HideLoading();
                }
                
            }
            catch (Exception ex)
            {
                App._common.HideLoading();
                Console.WriteLine(ex);
            }
            IsBusy = false;
        }
        
        #endregion

        #region ==== Hàm Riêng ====

        private BaoCaoViPhamModel Baocao { get; }

        private string CheckIcon(string param, bool isCheck = false)
        {
            var icon =  string.Empty;
            try
            {
                if(isCheck)
                {
                    switch (param)
                    {
                        case "Road.png":
                            icon = "Road_White.png";
                            break;
                        case "Trash.png":
                            icon = "Trash_White.png";
                            break;
                        case "Build.png":
                            icon = "Build_White.png";
                            break;
                        case "Road_White.png":
                            icon = "Road.png";
                            break;
                        case "Trash_White.png":
                            icon = "Trash.png";
                            break;
                        case "Build_White.png":
                            icon = "Build.png";
                            break;
                        default:
                            icon = "Trash_White.png";
                            break;
                    }

                    return icon;
                }
                
                switch (param)
                {
                    case "1":
                        icon = "Trash.png";
                        break;
                    case "2":
                        icon = "Road.png";
                        break;
                    case "3":
                        icon = "Build.png";
                        break;
                    default:
                        icon = "Trash.png";
                        break;
                }

                return icon;
            }
            catch (Exception)
            {
                return null;
            }
        }

        #endregion
        
    }
    
}
