/*
 * Holds the chat models. ClassFirebase, together with objNotifis and objdata, forms a push-message
 * body, while the remaining classes carry user, message, group, token and lookup rows. Most
 * members carry [DataMember], and the ones that do not are noted below. ListUser,
 * ListMessageDetail, ListDonVi and ListChucVu derive from ObservableProperty. In those four
 * classes, only the setters that call SetProperty or OnPropertyChanged run code when assigned.
 * Apart from those setters and ListUser.NameSort, no member here contains logic.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace AppDashBoard.Models.Chats
{
    /// <summary>
    /// Field names follow the Firebase Cloud Messaging legacy HTTP send body. registration_ids
    /// addresses many device tokens and to addresses a single target. notification holds the
    /// displayed alert and data the custom key-value payload.
    /// </summary>
    public class ClassFirebase
    {
        [DataMember]
        public string[] registration_ids { get; set; }
        [DataMember]
        public string to { get; set; }
        [DataMember]
        public objNotifis notification { get; set; }
        [DataMember]
        public objdata data { get; set; }
    }
    public class objNotifis
    {
        [DataMember]
        public string title { get; set; }
        [DataMember]
        public string body { get; set; }
        [DataMember]
        public string sound { get; set; }
        [DataMember]
        public string click_action { get; set; }

    }
    public class objdata
    {

        [DataMember]
        public string text { get; set; }
        /// <summary>
        /// key and ID start as empty strings and isReplay as "0", so none of them is null unless a
        /// caller assigns null.
        /// </summary>
        [DataMember]
        public string key { get; set; } = "";
        [DataMember]
        public string userID { get; set; }
        /// <summary>
        /// ID and isReplay have no [DataMember] attribute, unlike the other members of objdata.
        /// </summary>
        public string ID { get; set; } = "";
        /// <summary>
        /// imgFlag is a string here, while LichSuModel.imgFlag is an int.
        /// </summary>
        [DataMember]
        public string imgFlag { get; set; }
        [DataMember]
        public string avatar { get; set; }
        [DataMember]
        public string fullName { get; set; }
        [DataMember]
        public string groupId { get; set; }
        [DataMember]
        public string groupCode { get; set; }
        [DataMember]
        public string groupName { get; set; }
        [DataMember]
        public string flagGroup { get; set; }
        [DataMember]
        public string receiver_sender { get; set; }
        [DataMember]
        public string messageId { get; set; }
        public string isReplay { get; set; } = "0";
        [DataMember]
        public string logout { get; set; }
    }
    public class objtoken
    {
        [DataMember]
        public string UserID { get; set; }
        [DataMember]
        public string UserName { get; set; }
        [DataMember]
        public string Token { get; set; }
        /// <summary>
        /// LoginDate is kept as a string, not a DateTime, so any formatting or parsing happens
        /// outside this class.
        /// </summary>
        [DataMember]
        public string LoginDate { get; set; }
    }
    public class ListUser : ObservableProperty
    {
        private bool _isOnline;
        public string FullName { get; set; }
        public string UserName { get; set; }
        public string Avatar { get; set; }
        public string Email { get; set; }
        public string ListUserID { get; set; }
        public long Id { get; set; }
        public string TenPhongBan { get; set; }
        public string TenChucVu { get; set; }
        public string SDT { get; set; }
        public string Token { get; set; }

        /// <summary>
        /// IsSelected is a plain auto-property, so changing it runs no notification code, unlike
        /// IsOnline.
        /// </summary>
        public bool IsSelected { get; set; }
        public long CreatedUserID { get; set; }
        public bool? IsDelete { get; set; }
        public long flagGroup { get; set; }
        public long idFlag { get; set; }
        /// <summary>
        /// isCreate is nullable but starts as false, so it is null only when a caller sets null
        /// explicitly.
        /// </summary>
        public bool? isCreate { get; set; } = false;

        /// <summary>
        /// Returns TenPhongBan unchanged rather than a letter of the name as
        /// LstNguoiDung_Model.NameSort does. Any grouping keyed on NameSort therefore groups by
        /// TenPhongBan, and a null TenPhongBan gives null.
        /// </summary>
        public string NameSort
        {
            get
            {
                return this.TenPhongBan;
            }
        }
        /// <summary>
        /// The setter calls OnPropertyChanged("IsOnline") on every assignment, even when the value
        /// is unchanged.
        /// </summary>
        public bool IsOnline
        {
            get
            {
                return _isOnline;
            }
            set
            {
                _isOnline = value;
                OnPropertyChanged("IsOnline");
            }
        }
    }
    /// <summary>
    /// One chat message. sended, ViewerNumber, IsSeem, IsDelete, IsShowDelete, IsDownloading,
    /// IsDownloaded and ProccessCurrent go through SetProperty, and MessageID calls
    /// OnPropertyChanged. Every other member is a plain auto-property.
    /// </summary>
    public class ListMessageDetail : ObservableProperty
    {
        private long _messageID;
        /// <summary>
        /// _viewerNumber and _isSeem are public, so writing them directly skips the SetProperty
        /// call in ViewerNumber and IsSeem.
        /// </summary>
        public int _viewerNumber;
        bool _isDelete;
        /// <summary>
        /// _sender backs the sended property, not senderID.
        /// </summary>
        bool _sender;
        bool _isShowDelete;
        bool _isDownloading;
        bool _isdownloaded;
        public bool _isSeem;
        int _proccessCurrent;
        [DataMember]
        public long MessageID
        {
            get
            {
                return _messageID;
            }
            // Calls OnPropertyChanged("MessageID") on every set, including when the new ID equals
            // the old one.
            set
            {
                _messageID = value;
                OnPropertyChanged("MessageID");
            }
        }
        [DataMember]
        public string Message { get; set; }
        [DataMember]
        public string Avatar { get; set; }
        [DataMember]
        public string FullName { get; set; }
        [DataMember]
        public string StrDate { get; set; }
        [DataMember]
        public string MessageType { get; set; }
        [DataMember]
        public long senderID { get; set; }
        [DataMember]
        public DateTime CreateDate { get; set; }
        [DataMember]
        public bool IsIncoming { get; set; }
        /// <summary>
        /// Starts with a fixed Vietnamese error text, so a failure string is present unless a
        /// caller clears it.
        /// </summary>
        [DataMember]
        public string message_error { get; set; } = "Không thể gửi tin nhắn!";
        [DataMember]
        public string fileName { get; set; }
        [DataMember]
        public bool sended { get => _sender; set => SetProperty(ref _sender, value); }
        [DataMember]
        public int ViewerNumber { get => _viewerNumber; set => SetProperty(ref _viewerNumber, value); }
        [DataMember]
        public bool IsSeem { get => _isSeem; set => SetProperty(ref _isSeem, value); }
        [DataMember]
        public string Viewer { get; set; }
        [DataMember]
        public bool IsGroup { get; set; }
        [DataMember]
        public bool IsDelete { get => _isDelete; set => SetProperty(ref _isDelete, value); }
        [DataMember]
        public bool IsShowDelete { get => _isShowDelete; set => SetProperty(ref _isShowDelete, value); }
        /// <summary>
        /// isExists defaults to true, so a new message object counts as existing until something
        /// sets it false.
        /// </summary>
        [DataMember]
        public bool isExists { get; set; } = true;

        /// <summary>
        /// None of the reply, download and receipt members from here on carry a [DataMember]
        /// attribute.
        /// </summary>
        public bool IsReply { get; set; }
        public string TextReply { get; set; }
        public string FullNameReply { get; set; }
        public FileManager.Plugin.Abstractions.IDownloadFile FileDownload { get; set; }
        public bool IsDownloading { get => _isDownloading; set => SetProperty(ref _isDownloading, value); }
        public bool IsDownloaded { get => _isdownloaded; set => SetProperty(ref _isdownloaded, value); }
        public int ProccessCurrent { get => _proccessCurrent; set => SetProperty(ref _proccessCurrent, value); }

        public bool FlagReceiMessage { get; set; }
        public DateTime dateGet { get; set; }
    }
    public class ListToken
    {
        [DataMember]
        public long groupId { get; set; }
        [DataMember]
        public string ListUserName { get; set; }
        [DataMember]
        public string Token { get; set; }
    }
    /// <summary>
    /// senderId is a long while receiverId is a string.
    /// </summary>
    public class ResultInsertMessage
    {
        public long MessageID { get; set; }
        public long senderId { get; set; }
        public string receiverId { get; set; }
        public string message { get; set; }

    }
    public class resultDanhSachNhom
    {
        [DataMember]
        public long groupId { get; set; }
        [DataMember]
        public string groupName { get; set; }
        [DataMember]
        public string groupCode { get; set; }
        /// <summary>
        /// isCreate has no [DataMember] attribute, unlike the other members.
        /// </summary>
        public bool isCreate { get; set; }
        [DataMember]
        public long ID { get; set; }
        /// <summary>
        /// counter is a string, not a number, so it has to be parsed before any arithmetic.
        /// </summary>
        [DataMember]
        public string counter { get; set; }
        [DataMember]
        public long CreatedUserID { get; set; }
        [DataMember]
        public string ThongBao { get; set; }
    }
    public class resultCountOnLine
    {
        [DataMember]
        public int Total { get; set; }
        [DataMember]
        public string UserOnLine { get; set; }
    }
    public class resultGroupInfo
    {
        /// <summary>
        /// ThongBao is a long here but a string in resultDanhSachNhom, so copying it between the
        /// two types needs a conversion.
        /// </summary>
        [DataMember]
        public long ThongBao { get; set; }
        [DataMember]
        public bool IsDelete { get; set; }
        [DataMember]
        public int Exixts { get; set; }
        [DataMember]
        public int SoLuong { get; set; }
        [DataMember]
        public string ListUserID { get; set; }
    }
    public class resultListToken
    {
        [DataMember]
        public string Token { get; set; }
        [DataMember]
        public long UserID { get; set; }
    }
    public class ListDonVi : ObservableProperty
    {
        bool _isSelected;
        [DataMember]
        public int ID { get; set; }
        [DataMember]
        public int DonViID { get; set; }
        [DataMember]
        public string MaDonVi { get; set; }
        [DataMember]
        public string TenDonVi { get; set; }
        [DataMember]
        public int intPhongBan { get; set; }
        [DataMember]
        public string Quan { get; set; }
        /// <summary>
        /// IsSelected is the only member here that goes through SetProperty, and it has no
        /// [DataMember].
        /// </summary>
        public bool IsSelected { get => _isSelected; set => SetProperty(ref _isSelected, value); }
    }
    public class ListChucVu : ObservableProperty
    {
        bool _isSelected;
        [DataMember]
        public int id { get; set; }
        [DataMember]
        public string maChucVu { get; set; }
        [DataMember]
        public string tenChucVu { get; set; }
        /// <summary>
        /// intThanhVien has no [DataMember], and IsSelected goes through SetProperty. The three
        /// attributed members are plain auto-properties.
        /// </summary>
        public int intThanhVien { get; set; }
        public bool IsSelected { get => _isSelected; set => SetProperty(ref _isSelected, value); }
    }
    public class MappingOption
    {
        public string messageID { get; set; }
        public string message { get; set; }
        public string sendID { get; set; }
        public string Name { get; set; }
    }
}
