/*
 * Lets the user forward a shared image, given as a URL and an image-type flag on navigation, to a
 * recent private contact or a group. On navigation it reads the local Realm chat history and
 * builds up to five recent private chats (groupCode "6") and up to five groups (groupCode "2").
 * Picking a person first gets a private group from ChatsDb.Insert_GroupPrivate and then sends
 * through HandleShareImage. Picking a group sends the message directly. When the server returns a
 * result, a history row is written to the same Realm on the main thread, and IsBusy blocks
 * overlapping sends.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reactive.Linq;

using Xamarin.Forms;
using NugetNavigation.Mvvm;
using NugetNavigation;
using Acr.UserDialogs;


using AppDashBoard.DataGetOnService;
using AppDashBoard.Models.Chats;
using ShareXayDung;
using AppDashBoard.Models.Main;
using AppDashBoard.Models.Realm_data;
using AppDashBoard.ViewModels.Chats.Modal;
using AppDashBoard.Models.Chats.Lichsu;
using Realms;

namespace AppDashBoard.ViewModels.Chats
{
	public class ChatSharedImageViewModel : ViewModelBase
	{
		ObservableCollection<DanhBaObject> _itens;
		ObservableCollection<resultDanhSachNhom> _dsNhom;
		bool _isHave_User;
		bool _isHave_Nhom;
		string _keyword;
		public bool IsHave_User
		{
			get => _isHave_User;
			set => SetProperty(ref _isHave_User, value);
		}
		public bool IsHave_Nhom
		{
			get => _isHave_Nhom;
			set => SetProperty(ref _isHave_Nhom, value);
		}
		public ObservableCollection<DanhBaObject> Items
		{
			get => _itens;
			set
			{
				_itens = value;
				OnPropertyChanged();
			}
		}

		public ObservableCollection<resultDanhSachNhom> DanhSachNhom
		{
			get => _dsNhom;
			set
			{
				_dsNhom = value;
				OnPropertyChanged();
			}
		}
		/// <summary>
		/// One Realm file per user, named UserName + ".db". The same instance is read in
		/// DownloadDataAsync and written after each send.
		/// </summary>
		Realm _realm = Realm.GetInstance((App._appSetting.UserName + ".db"));
		/// <summary>
		/// Both stay empty unless the navigation parameters contain "myUrl".
		/// </summary>
		string urlImage = "";
		string imgFlag = "";
		/// <summary>
		/// The current user's details are copied once, when the view model is created.
		/// </summary>
		long IDCurrent = App._appSetting.UserID;
		long donviID = App._appSetting.DonViID;
		string fullNameCurrent = App._appSetting.FullName;
		string urlAvatarCurrent = App._appSetting.URLAvatar;
		public ChatSharedImageViewModel(INavigationService navigationService) : base(navigationService)
		{

		}
		public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
		{
			if (parameters.ContainsKey("myUrl"))
			{
				urlImage = parameters["myUrl"].ToString();
				// "img" is read only when "myUrl" is present, so the two values always arrive
				// together.
				imgFlag = parameters["img"].ToString();
			}
			// Despite its name, DownloadDataAsync returns void and runs to completion before
			// navigation continues.
			DownloadDataAsync(IDCurrent);
			return base.OnNavigationAsync(parameters, navigationType);
		}

		public Command SelectedPerson => new Command<DanhBaObject>(async(item) => {
			try
			{
				if (!IsBusy)
				{
					IsBusy = true;
					App._common.ShowLoading("Đang gửi...");
					//Tao group ( trùng hay trả ra)
					var _rs = await ChatsDb.Insert_GroupPrivate(IDCurrent, donviID, item.UserId.ToString());
					// A null result means nothing is sent, but the loading dialog is still hidden
					// below.
					if (_rs != null )
					{
						long idNhom = _rs.groupId;
						// UserId is turned into a long by going through its string form.
						await HandleShareImage(long.Parse(item.UserId.ToString()),
							item.FullName, item.UrlImage,idNhom);
					}
					App._common.HideLoading();
					IsBusy = false;
				}
			}
			catch (Exception ex)
			{
				// Errors are swallowed here; resetting IsBusy and hiding the loader lets the
				// command run again.
				IsBusy = false;
				App._common.HideLoading();
				Debugger.Break();
			}
		});

		public Command SelectedGroup => new Command<resultDanhSachNhom>(async (item)=>
		{
			try
			{
				if (!IsBusy)
				{
					IsBusy = true;
					App._common.ShowLoading("Đang gửi...");
					// Strips the portal prefix so only a relative path is sent, e.g. prefix +
					// "upload/a.jpg" becomes "upload/a.jpg".
					string _url = urlImage.Replace("http://portal.example/App.Portal/website/", "");
					string _title = App._common.GetTitleByImgFlag(imgFlag);
					// When the flag has no title, the relative path is used as both the
					// notification body and the history text.
					if (string.IsNullOrEmpty(_title))
					{
						_title = _url;
					}

					ClassFirebase classFire = new ClassFirebase();
					classFire.notification = new objNotifis();
					classFire.notification.body = _title;
					classFire.notification.title = fullNameCurrent;
					classFire.notification.sound = "default";
					classFire.data = new objdata();
					classFire.data.text = _url;
					classFire.data.imgFlag = imgFlag;
					classFire.data.userID = IDCurrent.ToString();
					classFire.data.fullName = fullNameCurrent;
					classFire.data.avatar = urlAvatarCurrent;
					classFire.data.groupId = item.groupId.ToString();
					// groupCode "2" marks group messages, the same code DownloadDataAsync uses to
					// pick groups.
					classFire.data.groupCode = "2";
					classFire.data.groupName = "";
					classFire.data.logout = "No";
					classFire.data.flagGroup = "0";
					ResultInsertMessage rs = await ChatsDb.InsertMessageInGroup(IDCurrent, donviID, IDCurrent, "",
							_url, imgFlag, item.groupId, item.groupCode, classFire);
					if (rs != null)
					{
						App._common.Toast("Đã chuyển đến "+item.groupName, 2000, 3);
						// Unlike the private path, the group history row stores the title rather
						// than the URL as its message.
						var objectNew = new TinNhanLichSu
						{
							message = _title,
							imgFlag = Convert.ToInt32(imgFlag),
							senderid = IDCurrent,
							receiverid = "",
							Avatar = "group.png",
							FullName = item.groupName,
							groupId = item.groupId,
							createDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
							groupCode = "2",
							groupName = item.groupName,
							FlagIDGroup = 0,
							NotExist = 1,
							messageid = rs.MessageID,
							Metatitles = !string.IsNullOrEmpty(item.groupName) ? App._common.RemoveUnicode(item.groupName) : "",
						};
						// Realm.Add with update true replaces any existing row with the same
						// primary key instead of adding a duplicate.
						Device.BeginInvokeOnMainThread(() =>
						{
							_realm.Write(() =>
							{
								_realm.Add(objectNew,true);
							});
						});
					}
					App._common.HideLoading();

					IsBusy = false;
				}
			}
			catch (Exception ex)
			{
				IsBusy = false;
				App._common.HideLoading();
				Debugger.Break();
			}
		});
		/// <summary>
		/// Opens the text/image share page with the same URL and flag, passing the command argument
		/// as "typeShow".
		/// </summary>
		public Command GoShareImage => new Command<string>(async(item) =>
		{
			if (!IsBusy)
			{
				IsBusy = true;
				NavigationParameters p = new NavigationParameters();
				p.Add("myUrl", urlImage);
				p.Add("img", imgFlag);
				p.Add("typeShow", item);
				await NavigationService.NavigateToAsync(typeof(Chat_ShareText_ImageViewModel), p);
				IsBusy = false;
			}
		});
		/// <summary>
		/// Scans the history twice, once for private chats and once for groups, so each list gets
		/// its own first five matches in the order GetDataLocal returns them.
		/// </summary>
		private void DownloadDataAsync(long IDCurrent)
		{
			Items = new ObservableCollection<DanhBaObject>();
			DanhSachNhom = new ObservableCollection<resultDanhSachNhom>();
			try
			{
				var DbImportenLst = App._common.GetDataLocal("", _realm);

				List<DanhBaObject> lstUser = new List<DanhBaObject>();
				List<resultDanhSachNhom> lstGroup = new List<resultDanhSachNhom>();
				if (DbImportenLst?.Count > 0)
				{
					int _count = 0;
					int i = 0;
					for (int x = 0; x < DbImportenLst.Count; x++)
					{
						if (DbImportenLst[x].groupCode == "6")
						{
							long otherUserId = DbImportenLst[x].senderid;
							// For rows the current user sent, the other party comes from
							// receiverid and not from senderid.
							if (DbImportenLst[x].senderid == IDCurrent)
							{
								// receiverid holds both ids separated by a comma, and removing the
								// current id leaves the other one. For example, with IDCurrent 7,
								// "7,12" and "12,7" both become "12". A null receiverid converts
								// to 0.
								otherUserId = Convert.ToInt64(DbImportenLst[x].receiverid?.Replace((IDCurrent + ","), "").Replace("," + IDCurrent, ""));
							}

							_count = _count + 1;
							lstUser.Add(new DanhBaObject
							{
								UserId = otherUserId,
								FullName = DbImportenLst[x].FullName,
								UrlImage = DbImportenLst[x].Avatar,
							});

							// Stops after five contacts.
							if (_count == 5)
							{
								break;
							}
						}
					}
					for (int y = 0; y < DbImportenLst.Count; y++)
					{
						if (DbImportenLst[y].groupCode == "2")
						{
							i = i + 1;
							lstGroup.Add(new resultDanhSachNhom
							{
								groupId = DbImportenLst[y].groupId,
								groupCode = DbImportenLst[y].groupCode,
								groupName = DbImportenLst[y].groupName
							});

							// Stops after five groups.
							if (i == 5)
							{
								break;
							}
						}
					}
					// These flags are only ever set to true here, never back to false.
					if (lstUser?.Count > 0)
					{
						IsHave_User = true;
						Items = new ObservableCollection<DanhBaObject>(lstUser);

					}
					if (lstGroup?.Count > 0)
					{
						IsHave_Nhom = true;
						DanhSachNhom = new ObservableCollection<resultDanhSachNhom>(lstGroup);

					}
				}

			}
			catch (Exception ex)
			{
				Debugger.Break();
			}

		}

		private async Task HandleShareImage(long id, string fullName, string avatar,long groupId)
		{
			try
			{
				// Sharing to yourself is skipped silently, with no message sent and no toast
				// shown.
				if (id != IDCurrent)
				{
					string _url = urlImage.Replace("http://portal.example/App.Portal/website/", "");
					string _title = App._common.GetTitleByImgFlag(imgFlag);
					if (string.IsNullOrEmpty(_title))
					{
						_title = _url;
					}

					ClassFirebase classFire = new ClassFirebase();
					classFire.notification = new objNotifis();
					classFire.notification.body = _title;
					classFire.notification.title = fullNameCurrent;
					classFire.notification.sound = "default";
					classFire.data = new objdata();
					classFire.data.text = _url;
					classFire.data.imgFlag = imgFlag;
					classFire.data.userID = IDCurrent.ToString();
					classFire.data.fullName = fullNameCurrent;
					classFire.data.avatar = urlAvatarCurrent;
					classFire.data.groupId = groupId.ToString();
					classFire.data.groupCode = "6";
					classFire.data.groupName = "";
					classFire.data.logout = "No";
					classFire.data.flagGroup = "0";
					ResultInsertMessage rs = await ChatsDb.InsertMessages(IDCurrent, donviID, id,
							_url, imgFlag, groupId, classFire);
					if (rs != null)
					{
						App._common.Toast("Đã chuyển đến " + fullName, 2000, 3);
						var objectNew = new TinNhanLichSu
						{
							message = _url,
							imgFlag = Convert.ToInt32(imgFlag),
							senderid = IDCurrent,
							receiverid = id.ToString(),
							Avatar = avatar,
							FullName = fullName,
							groupId = groupId,
							createDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
							groupCode = "6",
							groupName = "",
							messageid = rs.MessageID,
							Metatitles = !string.IsNullOrEmpty(fullName) ? App._common.RemoveUnicode(fullName) : "",
						};
						Device.BeginInvokeOnMainThread(() =>
						{
							_realm.Write(() =>
							{
								_realm.Add(objectNew,true);
							});
						});
					}					
				}
			}
			catch (Exception ex)
			{
				// Failures are only logged; SelectedPerson still hides the loader and clears
				// IsBusy after this returns.
				Console.WriteLine("share " + ex.ToString());
			}
		}
	}
}
