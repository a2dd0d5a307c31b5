/*
 * Wraps the chat server's HTTP API. Each public method packs its arguments into a string-keyed
 * body or URL path, sends it through the shared IHttpService and turns the JSON reply into a model
 * with Newtonsoft.Json. Most methods return null, false or 0 when the reply is empty, is the
 * literal "null" or "[]", or when anything throws. Init must run first, because every request goes
 * through the static _httpservice it resolves. GetAllMessage, GetAllMessage_details and
 * insertMessageUnread also copy fetched data into a per-user Realm file named after
 * App._appSetting.UserName. GetAllMessage then posts MessagingCenter notices so open pages can
 * reload, and GetTokenAuthentication stores a fresh access token in App._appSetting.
 */
using AppDashBoard.Models.Chats;
using Realms;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace AppDashBoard.DataGetOnService
{
    /// <summary>
    /// Static class with no instance state; every member shares the fields below, so one Init call
    /// serves the whole app.
    /// </summary>
    public class ChatsDb
    {
        /// <summary>
        /// Kept as a string because request bodies carry every value as text; only
        /// GetListMessageByUserID sends it.
        /// </summary>
        private static string pageSize_Chat = "50";
        /// <summary>
        /// Url_Web is the prefix that GetAllMessage puts in front of relative avatar paths; Url_DB
        /// is the base that each endpoint path below is appended to.
        /// </summary>
        private static string Url_Web = "http://office-portal.example/App.Portal/website/";
        private static string Url_DB = "http://office-portal.example/App.Portal/ServiceAPI";
        /// <summary>
        /// Assigned only by Init; until then it is null, so a call throws inside its try and the
        /// method returns its default (null, false or 0).
        /// </summary>
        private static Services.Http.IHttpService _httpservice;

        /// <summary>
        /// Resolves the HTTP service from the ServiceLocator; calling it again replaces the shared
        /// instance for every later request.
        /// </summary>
        public static void Init()
        {
            _httpservice = AppDashBoard.Services.ServiceLocator.Instance.Resolve<Services.Http.IHttpService>();
        }
        /// <summary>
        /// Posts the current user id and donviID, both converted to strings, and returns the group
        /// list, or null when the server has none or the call fails.
        /// </summary>
        public static async Task<List<resultDanhSachNhom>> GetListGroup(long IDCurrent, long donviID)
        {
            try
            {
                Dictionary<string, object> body = new Dictionary<string, object>()
                {
                    {"userID", IDCurrent.ToString()},
                    {"donviID", donviID.ToString()}
                };

                string url = Url_DB + "/api/Chat_GetListGroup";
                var result = await _httpservice.PostAsync(url, body);

                // The server can signal "nothing" as an empty body, a JSON null or an empty array,
                // and all three become null so callers test a single value.
                if (!string.IsNullOrEmpty(result.Content) && result.Content != "null" && result.Content != "[]")
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<List<resultDanhSachNhom>>(result.Content);
                }
            }
            catch (Exception)
            {
            }
            // Reached on an empty reply, on a network error and on a reply that fails to
            // deserialize; callers cannot tell these cases apart.
            return null;
        }

        /// <summary>
        /// Plain GET with no body or user context; same empty-reply handling as the POST methods.
        /// </summary>
        public static async Task<List<ListChucVu>> GetListChucVu()
        {
            try
            {
                string url = Url_DB + "/api/getchucvu";
                var result = await _httpservice.GetAsync(url);
                if (!string.IsNullOrEmpty(result.Content) && result.Content != "null" && result.Content != "[]")
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<List<ListChucVu>>(result.Content);
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        public static async Task<List<ListDonVi>> GetListdonVi()
        {
            try
            {
                // The endpoint path ends with a trailing slash, unlike most others in this class.
                string url = Url_DB + "/api/GetListDonVi_V2/";
                var result = await _httpservice.GetAsync(url);
                if (!string.IsNullOrEmpty(result.Content) && result.Content != "null" && result.Content != "[]")
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<List<ListDonVi>>(result.Content);
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Returns the members of groupId as DanhBaObject entries, seen from IDCurrent within
        /// donviID.
        /// </summary>
        public static async Task<List<Models.Main.DanhBaObject>> GetListUserByGroupId_ListUser(long IDCurrent, long donviID, long groupId)
        {
            try
            {
                Dictionary<string, object> body = new Dictionary<string, object>()
                {
                    {"userID", IDCurrent.ToString()},
                    {"donviID", donviID.ToString()},
                    {"groupId", groupId.ToString()}
                };

                string url = Url_DB + "/api/Chat_GetListUserByGroupId";
                var result = await _httpservice.PostAsync(url, body);

                // Besides the usual empty markers, a reply that is exactly the text "data" is also
                // treated as no result.
                if (!string.IsNullOrEmpty(result.Content) && result.Content != "null" && result.Content != "[]" && result.Content != "data")
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<List<Models.Main.DanhBaObject>>(result.Content);
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// userID is already a string and goes into the body unchanged as toUserID; the reply is
        /// read as a single ListToken object, not a list.
        /// </summary>
        public static async Task<ListToken> Insert_GroupPrivate(long IDCurrent, long donviID, string userID)
        {
            try
            {
                Dictionary<string, object> body = new Dictionary<string, object>()
                {
                    {"userID", IDCurrent.ToString()},
                    {"donviID", donviID.ToString()},
                    {"toUserID", userID}
                };

                string url = Url_DB + "/api/Chat_Insert_GroupPrivate";
                var result = await _httpservice.PostAsync(url, body);

                if (!string.IsNullOrEmpty(result.Content) && result.Content != "null" && result.Content != "[]" && result.Content != "data")
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<ListToken>(result.Content);
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Paged fetch of one conversation. PageNumber comes from _pageIndex and PageSize from
        /// pageSize_Chat; for example, _pageIndex 2 sends PageNumber "2" and PageSize "50".
        /// </summary>
        public static async Task<List<ListMessageDetail>> GetListMessageByUserID(long IDCurrent, long donviID, long senderid, long groupId, string groupCode, int _pageIndex)
        {
            try
            {
                Dictionary<string, object> body = new Dictionary<string, object>()
                {
                    {"userID", IDCurrent.ToString()},
                    {"donviID", donviID.ToString()},
                    {"toUserID", senderid.ToString()},
                    {"groupId", groupId.ToString()},
                    {"groupCode", groupCode},
                    {"PageNumber", _pageIndex.ToString()},
                    {"PageSize", pageSize_Chat}
                };

                string url = Url_DB + "/api/Chat_GetListMessageByUserID";
                var result = await _httpservice.PostAsync(url, body);

                if (!string.IsNullOrEmpty(result.Content) && result.Content != "null" && result.Content != "[]")
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<List<ListMessageDetail>>(result.Content);
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Sends one message: tbody is the text, imgFlag is passed through as given, and senderid
        /// goes out under the key toUserID.
        /// </summary>
        public static async Task<ResultInsertMessage> InsertMessages(long IDCurrent, long donviID, long senderid, string tbody, string imgFlag, long groupID, ClassFirebase classFirebase)
        {
            try
            {
                // classFirebase is serialized to a JSON string first and then sent as a string
                // value inside the body, so the server receives nested, escaped JSON.
                Dictionary<string, object> body = new Dictionary<string, object>()
                {
                    {"userID", IDCurrent.ToString()},
                    {"donviID", donviID.ToString()},
                    {"message", tbody},
                    {"toUserID", senderid.ToString()},
                    {"imgFlag", imgFlag},
                    {"groupId", groupID.ToString()},
                    {"classFirebase", Newtonsoft.Json.JsonConvert.SerializeObject(classFirebase)}
                };

                string url = Url_DB + "/api/Chat_InsertMessages";
                var result = await _httpservice.PostAsync(url, body);

                if (!string.IsNullOrEmpty(result.Content) && result.Content != "null" && result.Content != "[]")
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<ResultInsertMessage>(result.Content);
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// The reply is deserialized as a JSON string, so it must arrive quoted; a bare word fails
        /// to parse and the method returns null.
        /// </summary>
        public static async Task<string> UpdateMessageUnRead(long IDCurrent, long donviID, long groupid)
        {
            try
            {
                Dictionary<string, object> body = new Dictionary<string, object>()
                {
                    {"userID", IDCurrent.ToString()},
                    {"donviID", donviID.ToString()},
                    {"groupId", groupid.ToString()},
                };

                string url = Url_DB + "/api/Chat_UpdateMessageUnRead";
                var result = await _httpservice.PostAsync(url, body);

                if (!string.IsNullOrEmpty(result.Content) && result.Content != "null" && result.Content != "[]" && result.Content != "data")
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<string>(result.Content);
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// The body sends PageNumber from _pageIndex and a fixed page size of "20".
        /// </summary>
        public static async Task<List<Models.Realm_data.TinNhanLichSu>> GetHistory(long IDCurrent, long donviID, int _pageIndex, int PageSize)
        {
            try
            {
                Dictionary<string, object> body = new Dictionary<string, object>()
                {
                    {"userID", IDCurrent.ToString()},
                    {"donviID", donviID.ToString()},
                    {"PageNumber", _pageIndex.ToString()},
                    {"PageSize", "20"}
                };

                string url = Url_DB + "/api/Chat_GetHistory";
                var result = await _httpservice.PostAsync(url, body);

                if (!string.IsNullOrEmpty(result.Content) && result.Content != "null" && result.Content != "[]")
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<List<Models.Realm_data.TinNhanLichSu>>(result.Content);
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Same body shape and result type as GetHistory, but without paging values, against the
        /// unread-tab endpoint.
        /// </summary>
        public static async Task<List<Models.Realm_data.TinNhanLichSu>> GetHistory_UnRead(long IDCurrent, long donviID)
        {
            try
            {
                Dictionary<string, object> body = new Dictionary<string, object>()
                {
                    {"userID", IDCurrent.ToString()},
                    {"donviID", donviID.ToString()}
                };

                string url = Url_DB + "/api/Chat_GetUnRead_Tabchat";
                var result = await _httpservice.PostAsync(url, body);

                if (!string.IsNullOrEmpty(result.Content) && result.Content != "null" && result.Content != "[]")
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<List<Models.Realm_data.TinNhanLichSu>>(result.Content);
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Success means only that the reply was non-empty and not one of the four markers; its
        /// content is never parsed.
        /// </summary>
        public static async Task<bool> MoveGroup(long IDCurrent, long donviID, long groupid)
        {
            try
            {
                Dictionary<string, object> body = new Dictionary<string, object>()
                {
                    {"userID", IDCurrent.ToString()},
                    {"donviID", donviID.ToString()},
                    {"groupId", groupid.ToString()},
                };

                string url = Url_DB + "/api/Chat_MoveGroup";
                var result = await _httpservice.PostAsync(url, body);

                if (!string.IsNullOrEmpty(result.Content) && result.Content != "null" && result.Content != "[]" && result.Content != "data")
                {
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Single resultGroupInfo for groupId, or null under the usual empty or failure rules.
        /// </summary>
        public static async Task<resultGroupInfo> GetInfoGroup(long IDCurrent, long donviID, long groupId)
        {
            try
            {
                Dictionary<string, object> body = new Dictionary<string, object>()
                {
                    {"userID", IDCurrent.ToString()},
                    {"donviID", donviID.ToString()},
                    {"groupId", groupId.ToString()},
                };

                string url = Url_DB + "/api/Chat_GetInfoGroup";
                var result = await _httpservice.PostAsync(url, body);

                if (!string.IsNullOrEmpty(result.Content) && result.Content != "null" && result.Content != "[]")
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<resultGroupInfo>(result.Content);
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// donviID_CTNV, ID and listUserId are already strings and go out as given; only the
        /// numeric ids are converted.
        /// </summary>
        public static async Task<resultGroupInfo> GetAllInfoGroup(long IDCurrent, long groupId, string groupCode, string ID, string donviID_CTNV, string listUserId)
        {
            try
            {
                Dictionary<string, object> body = new Dictionary<string, object>()
                {
                    {"userID", IDCurrent.ToString()},
                    {"donviID", donviID_CTNV},
                    {"groupId", groupId.ToString()},
                    {"groupCode", groupCode},
                    {"ID", ID},
                    {"listUserId", listUserId},
                };

                string url = Url_DB + "/api/Chat_GetAllInfoGroup";
                var result = await _httpservice.PostAsync(url, body);

                if (!string.IsNullOrEmpty(result.Content) && result.Content != "null" && result.Content != "[]")
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<resultGroupInfo>(result.Content);
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Group counterpart of InsertMessages. listIdString is sent as receiverID, senderid as
        /// senderID, and classFirebase gets the same nested-JSON serialization.
        /// </summary>
        public static async Task<ResultInsertMessage> InsertMessageInGroup(long IDCurrent, long donviID, long senderid, string listIdString, string tbody, string imgFlag, long groupId, string groupCode, ClassFirebase classFirebase)
        {
            try
            {
                Dictionary<string, object> body = new Dictionary<string, object>()
                {
                    {"userID", IDCurrent.ToString()},
                    {"donviID", donviID.ToString()},
                    {"senderID", senderid.ToString()},
                    {"receiverID", listIdString},
                    {"message", tbody},
                    {"imgFlag", imgFlag},
                    {"groupId", groupId.ToString()},
                    {"groupCode", groupCode},
                    {"classFirebase", Newtonsoft.Json.JsonConvert.SerializeObject(classFirebase)}
                };

                string url = Url_DB + "/api/Chat_InsertMessageInGroup";
                var result = await _httpservice.PostAsync(url, body);

                if (!string.IsNullOrEmpty(result.Content) && result.Content != "null" && result.Content != "[]")
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<ResultInsertMessage>(result.Content);
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Sends _len as "counter" and _listUserID as "receiverID" next to the group's id, name,
        /// type and code; ID is sent as "0".
        /// </summary>
        public static async Task<resultDanhSachNhom> InsertGroupCaNhan(long IDCurrent, long donviID, long _groupId, string _groupName, string _groupType, string _groupCode, int _ID, int _len, string _listUserID)
        {
            try
            {
                Dictionary<string, object> body = new Dictionary<string, object>()
                {
                    {"userID", IDCurrent.ToString()},
                    {"donviID", donviID.ToString()},
                    {"groupId", _groupId.ToString()},
                    {"groupName",_groupName},
                    {"groupType", _groupType},
                    {"groupCode", _groupCode},
                    {"ID", "0"},
                    {"counter", _len.ToString()},
                    {"receiverID", _listUserID}
                };

                string url = Url_DB + "/api/Chat_InsertGroupCaNhan";
                var result = await _httpservice.PostAsync(url, body);

                if (!string.IsNullOrEmpty(result.Content) && result.Content != "null" && result.Content != "[]")
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<resultDanhSachNhom>(result.Content);
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Posts the new member list (_listUserID) and its count (_len) for an existing group and
        /// returns the updated group record.
        /// </summary>
        public static async Task<resultDanhSachNhom> EditGroupCongViec(long IDCurrent, long donviID, long _groupId, int _len, string _listUserID)
        {
            try
            {
                Dictionary<string, object> body = new Dictionary<string, object>()
                {
                    {"userID", IDCurrent.ToString()},
                    {"donviID", donviID.ToString()},
                    {"groupId", _groupId.ToString()},
                    {"counter", _len.ToString()},
                    {"listUserId", _listUserID}
                };

                string url = Url_DB + "/api/Chat_EditGroupCongViec";
                var result = await _httpservice.PostAsync(url, body);

                if (!string.IsNullOrEmpty(result.Content) && result.Content != "null" && result.Content != "[]")
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<resultDanhSachNhom>(result.Content);
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// isQuan is always sent as "0".
        /// </summary>
        public static async Task<resultDanhSachNhom> CreateGroupDonVi(string groupName, int count, string ID, long IDCurrent, long donviID)
        {
            try
            {
                Dictionary<string, object> body = new Dictionary<string, object>()
                {
                    {"userID", IDCurrent.ToString()},
                    {"donviID", donviID.ToString()},
                    {"groupName", groupName},
                    {"ID", ID},
                    {"isQuan", "0"},
                    {"counter", count.ToString()}
                };

                string url = Url_DB + "/api/Chat_InsertGroupDonVi";
                var result = await _httpservice.PostAsync(url, body);

                // This check does not exclude "[]". An array reply makes the single-object
                // deserialize throw, the catch swallows the error, and the method still returns
                // null.
                if (!string.IsNullOrEmpty(result.Content) && result.Content != "null")
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<resultDanhSachNhom>(result.Content);
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// async void, so callers cannot await it or see failures; the reply is ignored. The user
        /// id is sent under the key "userName", not "userID".
        /// </summary>
        public static async void RemoveUserOnline(long IDCurrent, long donviID, string token)
        {
            try
            {
                Dictionary<string, object> body = new Dictionary<string, object>()
                {
                    {"userName", IDCurrent.ToString()},
                    {"donviID", donviID.ToString()},
                    {"token", token}
                };

                string url = Url_DB + "/api/Chat_RemoveUserOnline";
                await _httpservice.PostAsync(url, body);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same null rules as CreateGroupDonVi, including the "[]" case ending in a caught
        /// exception; ID is a long here and is converted to a string.
        /// </summary>
        public static async Task<resultDanhSachNhom> CheckGroupCongViec(string groupName, string groupCode, long ID, long userid, long donviid)
        {
            try
            {
                Dictionary<string, object> body = new Dictionary<string, object>()
                {
                    {"userID", userid.ToString()},
                    {"donviID", donviid.ToString()},
                    {"groupName", groupName},
                    {"groupCode", groupCode},
                    {"ID", ID.ToString()}
                };

                string url = Url_DB + "/api/Chat_CheckGroupCongViec";
                var result = await _httpservice.PostAsync(url, body);

                if (!string.IsNullOrEmpty(result.Content) && result.Content != "null")
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<resultDanhSachNhom>(result.Content);
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Posts to the Chat_InsertUserInGroup endpoint and returns the reply as a JSON string
        /// value.
        /// </summary>
        public static async Task<string> CheckUserInGroup(long groupId, long userID, long donviID)
        {
            try
            {
                Dictionary<string, object> body = new Dictionary<string, object>()
                {
                    {"userID", userID.ToString()},
                    {"donviID", donviID.ToString()},
                    {"groupId", groupId.ToString()}
                };

                string url = Url_DB + "/api/Chat_InsertUserInGroup";
                var result = await _httpservice.PostAsync(url, body);

                if (!string.IsNullOrEmpty(result.Content) && result.Content != "null" && result.Content != "[]" && result.Content != "data")
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<string>(result.Content);
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Parameter order is groupId, messageID, donviID, userID, which differs from most methods
        /// here; swapping arguments of the same type compiles silently.
        /// </summary>
        public static async Task<string> DeleteMessage(long groupId, long messageID, long donviID, long userID)
        {
            try
            {
                Dictionary<string, object> body = new Dictionary<string, object>()
                {
                    {"userID", userID.ToString()},
                    {"donviID", donviID.ToString()},
                    {"groupId", groupId.ToString()},
                    {"messageID", messageID.ToString()}
                };

                string url = Url_DB + "/api/Chat_DeleteMessage";
                var result = await _httpservice.PostAsync(url, body);

                if (!string.IsNullOrEmpty(result.Content) && result.Content != "null" && result.Content != "[]")
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<string>(result.Content);
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// The ids go into the URL path as userID then donviID, the reverse of the parameter order;
        /// for example, donviID 3 and userID 42 request ".../Chat_GetUserOnline_int/42/3".
        /// </summary>
        public static async Task<int> GetUserOnline_int(long donviID, long userID)
        {
            try
            {
                string url = Url_DB + "/api/Chat_GetUserOnline_int/" + userID.ToString() + "/" + donviID.ToString();
                var result = await _httpservice.GetAsync(url);

                if (!string.IsNullOrEmpty(result.Content) && result.Content != "null" && result.Content != "[]")
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<int>(result.Content);
                }
            }
            catch (Exception)
            {
            }
            // Failure returns 0, the same value a server count of zero would give.
            return 0;
        }

        /// <summary>
        /// POST despite being a read; the URL keeps a trailing slash and the body carries userID
        /// and donviID.
        /// </summary>
        public static async Task<List<ListUser>> GetListUserOnline(long donviID, long userID)
        {
            try
            {
                string url = Url_DB + "/api/Chat_GetListUserOnline/";

                Dictionary<string, object> body = new Dictionary<string, object>()
                {
                    {"userID", userID.ToString()},
                    {"donviID", donviID.ToString()}
                };

                var result = await _httpservice.PostAsync(url, body);

                if (!string.IsNullOrEmpty(result.Content) && result.Content != "null" && result.Content != "[]")
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<List<ListUser>>(result.Content);
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// async void refresh of the local chat history cache; isShowCount is accepted but the body
        /// never reads it.
        /// </summary>
        public static async void GetAllMessage(int UserID, int DonViID, bool isShowCount = false)
        {
            // Opens the Realm file named after the logged-in user, so each user on the device has
            // a separate cache.
            var _realm = Realm.GetInstance(App._appSetting.UserName + ".db");

            // Without internet the method returns at once and leaves the cached history untouched.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                return;
            }

            try
            {
                // Asks GetHistory for page 0; GetHistory ignores its PageSize argument and sends
                // "20".
                List<Models.Realm_data.TinNhanLichSu> listData = await GetHistory(UserID, DonViID, 0, 0);
                // The cache is replaced only when at least one row came back, so a failed or empty
                // fetch (null) keeps the old data instead of clearing it.
                if (listData?.Count > 0)
                {
                    // Clearing and refilling happen in one write transaction, so readers of the
                    // Realm see either the old history or the new one.
                    _realm.Write(() =>
                    {
                        _realm.RemoveAll<Models.Realm_data.TinNhanLichSu>();

                        foreach (var item in listData)
                        {
                            // Rows with groupCode "6" take their avatar and title from the person
                            // fields; every other code is shown through the group's name and icon.
                            if (item.groupCode == "6")
                            {
                                if (!string.IsNullOrEmpty(item.Avatar))
                                {
                                    // Every "~" in the stored path is removed and the rest is
                                    // appended to Url_Web; an empty avatar falls back to the
                                    // bundled profile.png.
                                    item.Avatar = Url_Web + item.Avatar.Replace("~", "");
                                }
                                else
                                {
                                    item.Avatar = "profile.png";
                                }

                                if (!string.IsNullOrEmpty(item.FullName))
                                {
                                    // Metatitles holds the name after RemoveUnicode; it stays
                                    // unchanged when the name is empty.
                                    item.Metatitles = App._common.RemoveUnicode(item.FullName);
                                }
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(item.groupName))
                                {
                                    item.Metatitles = App._common.RemoveUnicode(item.groupName);
                                }
                                // FullName is overwritten with the group name so that group and
                                // non-group rows expose their label through the same field.
                                item.FullName = item.groupName;
                                item.Avatar = App._common.GetIconGroup(item.groupCode, item.groupId);
                            }
                            // Passing true makes Realm update an existing object with the same
                            // primary key instead of throwing on a duplicate.
                            _realm.Add<Models.Realm_data.TinNhanLichSu>(item, true);
                        }
                    });
                    //update count message unread
                    var listObjectRoot = NugetNavigation.PageUtilities.GetCurrentPage(Application.Current.MainPage);
                    // The current page object's type name, as returned by ToString.
                    var currentPageName = listObjectRoot.ToString();
                    // Keeps the text after the last dot; for example, "App.Views.ChatLichSuView"
                    // gives "ChatLichSuView". With no dot, LastIndexOf returns -1, so the whole
                    // string is kept.
                    var pageName = currentPageName.Substring(currentPageName.LastIndexOf(".") + 1);
                    // The history list is told to reload only while it is the visible page.
                    if (pageName != null && pageName.IndexOf("ChatLichSuView") >= 0)
                    {
                        // Sender and message are both the string "reloadData_History"; subscribers
                        // must use the same text to receive it.
                        MessagingCenter.Send<string>("reloadData_History", "reloadData_History");
                    }

                    // Sent after every successful refresh, whatever page is open, so unread
                    // counters elsewhere can be recomputed.
                    MessagingCenter.Send<string>("countReadMessage", "countReadMessage");
                }
            }
            catch (Exception)
            {
                // Any failure, including one inside the Realm write, only breaks into an attached
                // debugger and is otherwise ignored.
                Debugger.Break();
            }
        }

        /// <summary>
        /// pageSize defaults to "1000" and type to an empty string; lastDate and pageIndex are
        /// passed through as text without checks.
        /// </summary>
        public static async Task<List<Models.Realm_data.Messageobj_v2>> GetListMessageByGroupId(long donviID, long userID, long groupId, string lastDate, string pageIndex, string pageSize = "1000", string type = "")
        {
            try
            {
                string url = Url_DB + "/api/Chat_GetListMessageByGroupId/";

                Dictionary<string, object> body = new Dictionary<string, object>()
                {
                    {"userID", userID.ToString()},
                    {"donviID", donviID.ToString()},
                    {"groupId", groupId.ToString()},
                    {"lastDate", lastDate},
                    {"type", type},
                    {"pageSize", pageSize},
                    {"pageNumber", pageIndex}
                };

                var result = await _httpservice.PostAsync(url, body);

                if (!string.IsNullOrEmpty(result.Content) && result.Content != "null" && result.Content != "[]")
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<List<Models.Realm_data.Messageobj_v2>>(result.Content);
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Runs the fetch and store on the main thread and exposes completion through a
        /// TaskCompletionSource. The task completes with true after storing and false on an inner
        /// exception, but the declared return type is plain Task, so callers see only completion.
        /// </summary>
        public static Task GetAllMessage_details(string dateTime_ToDay, string type = "")
        {
            var tcs = new TaskCompletionSource<bool>();
            try
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    try
                    {
                    // The Realm instance is opened inside the main-thread callback, so it belongs
                    // to the thread that uses it.
                    var _realm = Realm.GetInstance(App._appSetting.UserName + ".db");

                    // groupId 0 with page "0" and size "1000" requests messages from
                    // dateTime_ToDay onward across groups, using the logged-in user's ids.
                    var lstMessages = await GetListMessageByGroupId(App._appSetting.DonViID, App._appSetting.UserID, 0, dateTime_ToDay, "0", "1000", type);

                    if (lstMessages?.Count > 0)
                    {
                        await _realm.WriteAsync(_real =>
                        {
                            foreach (var item in lstMessages)
                            {
                                // StrDate holds hours:minutes followed by day/month.
                                // DateTime.Parse uses the current culture, and a CreateDate that
                                // fails to parse throws into the catch below, which completes the
                                // task with false.
                                item.StrDate = DateTime.Parse(item.CreateDate).ToString("HH:mm dd/MM");
                                // Update mode replaces messages already stored with the same
                                // primary key, so repeated fetches do not fail on duplicates.
                                _real.Add(item, true);
                            }
                        });
                    }

                    // TrySetResult avoids an exception if the task has already been completed.
                    tcs.TrySetResult(true);
                    }
                    catch (Exception)
                    {
                        tcs.TrySetResult(false);
                    }
                });
            }
            catch (Exception)
            {
                Debugger.Break();
                // Reached only if scheduling onto the main thread itself fails; failures inside
                // the callback are handled by its own catch.
                tcs.SetResult(false);
            }

            return tcs.Task;
        }

        /// <summary>
        /// Fetches every unread message for the user and saves them through insertMessageUnread;
        /// nothing is returned to the caller.
        /// </summary>
        public static async Task GetAllMessageUnreadByUserId(long donviID, long userID)
        {
            try
            {
                string url = Url_DB + "/api/Chat_GetAllMessageUnreadByUserId/";

                Dictionary<string, object> body = new Dictionary<string, object>
                {
                    {"userID", userID.ToString()},
                    {"donviID", donviID.ToString()}
                };

                var result = await _httpservice.PostAsync(url, body);

                // A JSON "null" reply passes this check, deserializes to a null list and is then
                // skipped by the ?. test.
                if (!string.IsNullOrEmpty(result.Content) && result.Content != "[]")
                {
                    var lstMessages = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Models.Realm_data.Messageobj_v2>>(result.Content);
                    if (lstMessages?.Count > 0)
                    {
                        await insertMessageUnread(lstMessages);
                    }
                }
            }
            catch (Exception)
            {
                Debugger.Break();
            }
        }

        /// <summary>
        /// Each row is written in its own transaction, so an exception part-way leaves the earlier
        /// rows stored and skips the rest.
        /// </summary>
        public static async Task insertMessageUnread(List<Models.Realm_data.Messageobj_v2> item)
        {
            try
            {
                var _realm = Realm.GetInstance(App._appSetting.UserName + ".db");

                foreach (var row in item)
                {
                    await _realm.WriteAsync(_real =>
                    {
                        _real.Add(row, true);
                    });
                }
            }
            catch (Exception)
            {
                Debugger.Break();
            }
        }
        
        /// <summary>
        /// Exchanges client credentials for an access token: the client id is the current user id
        /// and the secret comes from GetSecretKeyByClientId. Returns 1 after storing the token in
        /// App._appSetting and 0 otherwise.
        /// </summary>
        public static async Task<int> GetTokenAuthentication()
        {
            try
            {
                string clientId = App._appSetting.UserID.ToString();

                string secretKey = GetSecretKeyByClientId(clientId);
                Dictionary<string, object> form = new Dictionary<string, object>()
                {
                    {"grant_type", "client_credentials"},
                    {"client_id",clientId},
                    {"client_secret",secretKey }
                };
                string url = Url_DB + "/getToken";

                // Uses the unauthenticated post, since no token exists yet at this point.
                var result = await _httpservice.PostNoneAuthenAsync(url, form);
                if (!string.IsNullOrEmpty(result.Content))
                {
                    var tokenResult = Newtonsoft.Json.JsonConvert.DeserializeObject<Models.Member.TokenAccessModel>(result.Content);
                    // A reply that deserializes but carries a non-empty Error leaves the stored
                    // token unchanged and returns 0.
                    if (tokenResult != null && string.IsNullOrEmpty(tokenResult.Error))
                    {
                        App._appSetting.AccessToken = tokenResult.AccessToken;
                        return 1;
                    }
                }
            }
            catch (Exception)
            {
            }
            return 0;
        }
        /// <summary>
        /// The secret is the Base64 form of the client id, an "@" and a fixed suffix; for example,
        /// client id "42" encodes "42@" followed by the suffix.
        /// </summary>
        private static string GetSecretKeyByClientId(string clientId)
        {
            string pass = "<CLIENT_SECRET_SUFFIX>";
            return EncodeTo64(clientId + "@" + pass);
        }
        private static string EncodeTo64(string toEncode)
        {
            // ASCII encoding replaces any non-ASCII character with '?' before the bytes are
            // Base64-encoded.
            byte[] toEncodeAsBytes = System.Text.ASCIIEncoding.ASCII.GetBytes(toEncode);
            return System.Convert.ToBase64String(toEncodeAsBytes);
        }

    }
}
