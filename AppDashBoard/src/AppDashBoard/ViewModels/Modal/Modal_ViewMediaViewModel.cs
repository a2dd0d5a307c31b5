/*
 * Drives a modal gallery of attachments passed in as URL strings. On forward navigation it wraps
 * each non-null URL in an ArrayImage holding a position ID, a type code taken from the extension,
 * a thumbnail for .mp4 files and the shared open-file command, then sets the starting index. Pos
 * keeps the title in step as "current/total", and SavePhoto and ShareImage both act on the item at
 * Pos. All commands share the base IsBusy flag, so one running action blocks the others.
 */
using Acr.UserDialogs;
using AppDashBoard.Models.Main;
using AppDashBoard.ViewModels.Chats;
using NugetNavigation;
using NugetNavigation.Constant;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using static AppDashBoard.Commons.IAppSettings;

namespace AppDashBoard.ViewModels.Modal
{
    public class Modal_ViewMediaViewModel : ViewModelBase
    {
        private List<ArrayImage> _arrImage;
        /// <summary>
        /// Number of URLs received, counting null ones that are skipped; it is the total shown in
        /// the title.
        /// </summary>
        private int count;
        private int _pos;

        AppDashBoard.Commons.ICommon _common;
        public List<ArrayImage> ArrImage
        {
            get => _arrImage;
            set
            {
                SetProperty(ref _arrImage, value);

            }
        }
        public int Pos
        {
            get => _pos; set
            {
                SetProperty(ref _pos, value);
                // Shows the position one-based: Pos 0 with 3 items gives "Đính kèm 1/3". count
                // must be set before Pos for the total to be current.
                Title = string.Format("Đính kèm {0}/{1}", _pos+1, count);
            }
        }
        public Modal_ViewMediaViewModel(INavigationService navigationService, AppDashBoard.Commons.ICommon common)
           : base(navigationService)
        {
            _common = common;
        }
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            try
            {

                // Only a fresh forward navigation that carries "ImgURL" builds the list; other
                // navigations keep the existing one.
                if (navigationType == NavigationType.NewForward && parameters.ContainsKey("ImgURL"))
                {
                    _common.ShowLoading("Đang xử lý", MaskType.Black);
                    List<string> img = (List<string>)parameters["ImgURL"];
                    List<ArrayImage> lst = new List<ArrayImage>();
                    if (img != null)
                    {
                        
                        // IDs are index + 1 over the received list, so a skipped null entry leaves
                        // a gap in the numbering.
                        count = img.Count();
                        for (int index = 0; index < count; index++)
                        {
                            string al = img[index];
                            if (al != null)
                            {
                                ArrayImage objimg = new ArrayImage
                                {
                                    ID = index + 1,
                                    ImageURL = al.Trim('\''),
                                    LoaiFile = GetLoaiFile(al.Trim('\'')),
                                    VideoThumb = GetVideoThumb(al.Trim('\'')),
                                    XemFile = XemFileCommand
                                };
                                lst.Add(objimg);
                            }

                        }

                    }
                    if (lst.Count >= 1)
                    {
                        // The starting index comes from the "Pos" parameter, which must be a boxed
                        // int for this cast.
                        Pos = (int)parameters["Pos"];
                        ArrImage = lst;
                    }
                    else
                    {
                        // With no usable URLs, ArrImage is left as it was and the title shows
                        // position 1 of count.
                        Pos = 0;
                    }
                    // Any exception above skips this line; the catch hides the loading mask then.
                    _common.HideLoading();
                }
            }
            catch(Exception ex)
            {
                _common.HideLoading();
                Console.WriteLine("OnNavigationAsync Lỗi:" + ex);
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        private string GetLoaiFile(string url)
        {
            Uri uri = new Uri(url);
            string extension = System.IO.Path.GetExtension(uri.OriginalString);
            string abc = "";
            switch (extension.ToLower())
            {
                case ".jpg":
                case ".jpeg":
                case ".heic":
                case ".png":
                    abc = "1";
                    break;
                case ".mp4":
                    abc = "2";
                    break;
                default:
                    abc = "3";
                    break;
            }
            return abc;
        }
        private ImageSource GetVideoThumb(string url)
        {
            Uri uri = new Uri(url);
            string extension = System.IO.Path.GetExtension(uri.OriginalString);
            // The match is exact and case-sensitive, so only a lowercase ".mp4" extension gets a
            // thumbnail from the platform service; every other URL gets null.
            if(extension == ".mp4")
            {
                return DependencyService.Get<AppDashBoard.Interfaces.IThumbnailVideo>().GenerateThumbImage(url.ToString(), 1);
            }
            return null;
        }

        /// <summary>
        /// Closes the modal by navigating back; IsBusy blocks repeat taps while that is in
        /// progress.
        /// </summary>
        public Command ThoatCommand
        {
            get => new Command(async () =>
            {

                if (IsBusy) return;
                IsBusy = true;
                await this.NavigationService.NavigateBackAsync();
                IsBusy = false;
            });
        }
        /// <summary>
        /// Stored on every ArrayImage so each item can bind to it. Each property read builds a new
        /// Command, but the IsBusy check goes through the shared view model. An empty or null URL
        /// shows a toast instead of opening a file.
        /// </summary>
        public Command XemFileCommand
        {
            get => new Command<string>((string url) =>
            {
                if (IsBusy) return;
                IsBusy = true;
                if (!string.IsNullOrEmpty(url))
                {
                    App._common.OpenFileDocument(url, "ModalSlide", true);
                }
                else
                {
                    App._common.Toast("Đường dẫn file Không tồn tại!", 2000, 3, "style", "background");
                }
                IsBusy = false;
            });
        }
        public Xamarin.Forms.Command SavePhoto
        {
            get => new Xamarin.Forms.Command(async () =>
            {
                if (IsBusy) return;
                IsBusy = true;
                // url stays null if ArrImage is null or Pos is out of range, which happens when the
                // list was left empty.
                string url = (ArrImage != null && Pos >= 0 && Pos < ArrImage.Count) ? ArrImage[Pos].ImageURL : null;
                if (!string.IsNullOrEmpty(url))
                {
                    // On iOS the URL goes straight to the platform photo-album service; on other
                    // platforms the file is downloaded into local storage under its own name.
                    if (Device.RuntimePlatform == "iOS")
                    {
                        await DependencyService.Get<AppDashBoard.CustomRenderers.ISavePhotosToAlbum>().SavePhotosWithFilePath(url);
                        _common.Toast("Đã lưu vào thiết bị.", 2000, 3, "", "");                                        
                    }
                    else
                    {
                        var filename = (url.Split('/')).Last();
                        // Takes the part after the last dot, so a name like "a.b.jpg" yields "jpg";
                        // a name without a dot yields an empty string.
                        var mimeType = App._common.GetTypeMime(Path.GetExtension(filename).TrimStart('.'));
                        _common.ShowLoading("Đang tải ảnh", MaskType.Black);
                        var pathImage = App._common.GetPathFileBase64(filename, filename);
                        // A file already at the target path is not downloaded again; a toast
                        // reports it instead.
                        if (!File.Exists(pathImage))
                        {
                            try 
                            { 
                                // Downloads the URL as base64 and writes the decoded bytes; a
                                // download or decode error shows the missing-path toast.
                                var base64 = App._common.ConvertURLToBase64(url);
                                if (!string.IsNullOrEmpty(base64))
                                {
                                    File.WriteAllBytes(pathImage, Convert.FromBase64String(base64));
                                    _common.Toast("Đã lưu vào thiết bị.", 2000, 3, "", "");
                                }
                                else
                                {
                                    _common.Toast("Tập tin đã tồn tại.", 2000, 3, "", "");
                                }
                            }
                            catch(Exception ex)
                            {
                                _common.Toast("Đường dẫn file Không tồn tại!", 2000, 3, "style", "background");
                                Console.WriteLine("open File Lỗi:" + ex);
                            }                                
                        }
                        else
                        {
                            _common.Toast("Tập tin đã tồn tại.", 2000, 3, "", "");
                        }
                    }
                    // Runs on both platforms, though only the non-iOS branch shows the loading
                    // mask.
                    _common.HideLoading();
                }                   
                IsBusy = false;
            });
        }
        public Xamarin.Forms.Command ShareImage
        {
            get => new Command(async () =>
            {
                try
                {
                    if (!IsBusy)
                    {
                        // ElementAt throws when ArrImage is empty or Pos is out of range, and the
                        // catch below absorbs it; a null ArrImage gives a null url instead.
                        string url = ArrImage?.ElementAt(Pos)?.ImageURL;
                        string filename = url?.Split('.')?.Last();
                        string img = "1";
                        if(filename == "mp4")
                        {
                            img = "2";
                        }
                        IsBusy = true;
                        NavigationParameters par = new NavigationParameters();
                        par.Add("myUrl", url);
                        par.Add("img", img);                        
                        // The chat share page receives the URL as "myUrl" and the type code as
                        // "img".
                        await this.NavigationService.NavigateToAsync(typeof(ChatSharedImageViewModel), par);
                        IsBusy = false;
                    }
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Debugger.Break();
                }

            });
        }


    }

    /// <summary>
    /// Item bound by the gallery view; LoaiFile holds the code from GetLoaiFile, and VideoThumb is
    /// null except for lowercase .mp4 items.
    /// </summary>
    public class ArrayImage
    {
        public int ID { get; set; }

        public string ImageURL { get; set; }

        public ImageSource VideoThumb { get; set; }

        public string LoaiFile { get; set; }

        public ICommand XemFile { get; set; }

    }
}
