/*
 * Lets the user pick one or more files through the system picker and hands the results to
 * subscribers of the static MediaSelected event. OnCreate launches an ACTION_PICK chooser.
 * OnActivityResult resolves each returned URI to a file path and builds a MediaFile_Custom for it,
 * writing image copies, image previews or video thumbnails to a temporary media folder. It then
 * enforces the size limit, raises the event and finishes. OnPause and OnResume raise the event
 * with null when the activity returns to the foreground, and the public helpers resolve paths by
 * document provider and recompress jpg, jpeg and png images into the public Pictures folder.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AppDashBoard.Droid.Extentions.SelectMutilFile;
using AppDashBoard.Droid.Extentions.SelectMutilFile.ImagePicker;
using AppDashBoard.Models.Media;
using Com.JeevanDeshmukh.GlideToastLib;
using Plugin.CurrentActivity;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Xamarin.Forms;
using Uri = Android.Net.Uri;
using AppDashBoard.Interfaces;

[assembly: Dependency(typeof(AppDashBoard.Droid.Extentions.SelectMutilFile.Chat.CustomGalleryActivity))]
namespace AppDashBoard.Droid.Extentions.SelectMutilFile.Chat
{
    /// <summary>
    /// Started through the custom action in its intent filter; the type is also registered as a
    /// Xamarin.Forms dependency.
    /// </summary>
    [Activity]
    [IntentFilter(new[] { "tech.galronex.dashboardnhabe.Android.CustomGalleryActivity" }, Categories = new[] { Android.Content.Intent.CategoryDefault })]
    public class CustomGalleryActivity : Activity
    {
        private const string TemporalDirectoryName = "TmpMedia";
        // Limit in whole megabytes of 1,000,000 bytes each, checked by CheckSizeFile for every
        // picked file, not only videos.
        private long MaxSize = 70; //MB
        // Request code that ties OnActivityResult back to the chooser started in OnCreate.
        private int MultiPickerResultCode = 9793;

        // Stays zero until the first OnPause, and OnResume returns early while it is zero, so only
        // the initial resume is ignored.
        private int key;
        #region -- ev, fields ---

        // Static, so the event is raised from whichever instance is running and subscribers attach
        // to the class. Its CastObject is either an ObservableCollection<MediaFile_Custom> or
        // null.
        internal static event EventHandler<XViewEventArgs> MediaSelected;

        #endregion
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            RequestWindowFeature(WindowFeatures.NoTitle);

            var isChat = Intent.GetBooleanExtra("IsChat", false);

            Intent intent = new Intent();
            intent.SetType("*/*");
            intent.PutExtra(Intent.ExtraAllowMultiple, true);
            if (isChat)
            {
                intent.PutExtra(Intent.ExtraMimeTypes, new[] { "image/*", "video/*" });
            }
            else
            {
                intent.PutExtra(Intent.ExtraMimeTypes, new[] { "image/*", "application/pdf" });
            }
            intent.SetAction(Intent.ActionPick);
            // The result comes back to OnActivityResult under MultiPickerResultCode.
            StartActivityForResult(Intent.CreateChooser(intent, "Chọn ảnh hoặc phim"), MultiPickerResultCode);
           
        }

        // Results for other request codes are ignored. A cancelled pick leaves the list null, so
        // subscribers receive null and the activity finishes.
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            ObservableCollection<MediaFile_Custom> filesListSelecteds = null;
            var limitSize = false;
            if (requestCode == MultiPickerResultCode)
            {
                if (resultCode == Result.Ok)
                {
                    filesListSelecteds = new ObservableCollection<MediaFile_Custom>();
                    if (data != null)
                    {

                        // With multiple selection the URIs arrive in ClipData; a single pick may
                        // arrive only in Data, which the else branch handles.
                        ClipData clipData = data.ClipData;
                        if (clipData != null)
                        {
                            for (int i = 0; i < clipData.ItemCount; i++)
                            {

                                ClipData.Item item = clipData.GetItemAt(i);
                                Uri uri = item.Uri;
                                var srcFilePicker =  CreateMediaFileFromUri(uri);
                                
                                // A URI whose path cannot be resolved gives null and is skipped
                                // without stopping the loop.
                                if (srcFilePicker != null)
                                {
                                    if (CheckSizeFile(srcFilePicker.Path))
                                    {
                                        filesListSelecteds.Add(srcFilePicker);
                                    }
                                    else
                                    {
                                        // The first over-limit file stops the loop; the files
                                        // already collected are not delivered, because the event
                                        // is not raised on this path.
                                        limitSize = true;
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            Uri uri = data.Data;
                            var srcFilePicker = CreateMediaFileFromUri(uri);
                           
                            if (srcFilePicker != null)
                            {
                                if (CheckSizeFile(srcFilePicker.Path))
                                {
                                    filesListSelecteds.Add(srcFilePicker);
                                }
                                else
                                {
                                    limitSize = true;
                                }
                            }
                        }


                    }
                }

                // After an oversize pick, this method neither raises the event nor finishes; it
                // leaves the activity open with the toast showing.
                if (limitSize)
                {
                    Toast.MakeText(this, "Dung lượng Video vượt quá 70MB!", ToastLength.Long).Show();
                }
                else
                {
                    MediaSelected?.Invoke(this, new XViewEventArgs(nameof(MediaSelected), filesListSelecteds));
                    Finish();
                }
            }
        }

        // Returns null when no file path can be found. A file that is neither image nor video (the
        // PDF that the non-chat picker offers) keeps its own path, which is also its preview.
        private MediaFile_Custom CreateMediaFileFromUri(Uri uri)
        {
            MediaFile_Custom srcFilePicker = null;
            // The resolver's MIME type, such as image/jpeg or video/mp4, chooses the branch below.
            var fileType = CrossCurrentActivity.Current.Activity.ContentResolver.GetType(uri);
            var realPath = GetRealPathFromURI(uri);
            if (realPath != null)
            {
                string path = string.Empty;
                string previewPath = string.Empty;
                var fileNameWithoutExtension = System.IO.Path.GetFileNameWithoutExtension(realPath);
                var extension = System.IO.Path.GetExtension(realPath) ?? string.Empty;
                var mediaType = MediaFileType.Image;

                // Enum.GetName yields Image, and the case-insensitive StartsWith matches MIME
                // types such as image/png against it.
                if (fileType.StartsWith(Enum.GetName(typeof(MediaFileType), MediaFileType.Image), StringComparison.CurrentCultureIgnoreCase)) // image type
                {
                    // ImageHelpers.RotateImage runs twice on the source: with factor 1f for the
                    // stored file and 0.25f for the -THUMBNAIL preview. Both results go to
                    // TmpMedia output paths.
                    byte[] dataArray = ImageHelpers.RotateImage(realPath, 1f, 90); // rotate image

                    var resizedDataArray = ImageHelpers.RotateImage(realPath, 0.25f, 90); // compress image

                    path = FileHelper.GetOutputPath(MediaFileType.Image, TemporalDirectoryName, fileNameWithoutExtension + extension);
                    File.WriteAllBytes(path, dataArray);

                    previewPath = FileHelper.GetOutputPath(MediaFileType.Image, TemporalDirectoryName, fileNameWithoutExtension + "-THUMBNAIL" + extension);
                    File.WriteAllBytes(previewPath, resizedDataArray);
                  
                }
                else if (fileType.StartsWith(Enum.GetName(typeof(MediaFileType), MediaFileType.Video), StringComparison.CurrentCultureIgnoreCase)) // video type
                {
                    // Videos are referenced in place and only their thumbnail is written. The
                    // thumbnail file keeps the video's extension though it holds JPEG data, and a
                    // null bitmap leaves it empty.
                    path = realPath;

                    var bitmap = ThumbnailUtils.CreateVideoThumbnail(realPath, ThumbnailKind.MiniKind);
                    previewPath = FileHelper.GetOutputPath(MediaFileType.Image, TemporalDirectoryName, fileNameWithoutExtension + "-THUMBNAIL" + extension);
                    var stream = new FileStream(previewPath, FileMode.Create);
                    bitmap?.Compress(Bitmap.CompressFormat.Jpeg, 100, stream);
                    stream.Close();

                    mediaType = MediaFileType.Video;
                }
                else
                {
                    path = realPath;
                    previewPath = realPath;
                    mediaType = MediaFileType.File;
                }
               

                // A result is built only when both paths are non-empty; otherwise null is
                // returned.
                if (!string.IsNullOrEmpty(path) && !string.IsNullOrEmpty(previewPath) )
                {
                    srcFilePicker = new MediaFile_Custom()
                    {

                        Path = path,
                        Type = mediaType,
                        PreviewPath = previewPath

                    };
                }
            }

            return srcFilePicker;
        }

        // Resolves a content URI through the current activity's resolver. If the first query
        // exposes a _data column, that value is read directly. Otherwise the document id is split
        // as type:id and the id is looked up in MediaStore, internal store first and external when
        // the internal query has no rows. Example: image:42 queries the image tables with _id=?
        // and 42. A failure shows a toast and returns null.
        public static string GetRealPathFromURI(Android.Net.Uri contentURI)
        {
            Android.Database.ICursor cursor = null;
            try
            {
                string path = String.Empty;
                cursor = CrossCurrentActivity.Current.Activity.ContentResolver.Query(contentURI, null, null, null, null);
                cursor.MoveToFirst();

                var columnIndex = cursor.GetColumnIndex("_data");

                if (columnIndex != -1)
                {
                    String fileType = CrossCurrentActivity.Current.Activity.ContentResolver.GetType(contentURI);

                    int column_index = cursor.GetColumnIndex(MediaStore.MediaColumns.Id);
                    var thumbnailData = cursor.GetString(columnIndex);
                    path = thumbnailData;
                }
                else
                {
                    var documentId = DocumentsContract.GetDocumentId(contentURI);
                    var id = documentId.Split(':')[1];
                    var whereSelect = "_id=?";
                    var projection = new[] { "_data" };
                    var columnName = "_data";
                    Android.Net.Uri _internalContentUri = MediaStore.Images.Media.InternalContentUri;
                    Android.Net.Uri _externalContentUri = MediaStore.Images.Media.ExternalContentUri;

                    // Only a video prefix switches the lookup to the video tables; any other
                    // prefix, image included, keeps the image tables.
                    switch (documentId.Split(':')[0])
                    {
                        case "video":
                            _internalContentUri = Android.Provider.MediaStore.Video.Media.InternalContentUri;
                            _externalContentUri = Android.Provider.MediaStore.Video.Media.ExternalContentUri;
                            whereSelect = "_id=?";
                            columnName = "_data";
                            break;
                        case "image":
                            whereSelect = "_id=?";
                            projection = new[] { Android.Provider.MediaStore.Images.ImageColumns.Data };
                            break;
                    }

                    // The projection is reset to _data here, so the query reads that column
                    // whatever the switch chose.
                    columnName = "_data";
                    projection = new[] { columnName };
                    cursor = CrossCurrentActivity.Current.Activity.ContentResolver.Query(_internalContentUri, projection, whereSelect, new[] { id }, null);
                    if (cursor.Count == 0)
                    {
                        cursor = CrossCurrentActivity.Current.Activity.ContentResolver.Query(_externalContentUri, projection, whereSelect, new[] { id }, null);
                    }
                    var columnIndexNew = cursor.GetColumnIndexOrThrow(columnName);
                    cursor.MoveToFirst();

                    path = cursor.GetString(columnIndexNew);
                }

                return path;
            }
            catch (Exception e)
            {
                Toast.MakeText(CrossCurrentActivity.Current.Activity, "Unable to get path", ToastLength.Long).Show();

            }
            finally
            {
                if (cursor != null)
                {
                    cursor.Close();
                    cursor.Dispose();
                }
            }

            return null;
        }

        //get Realpath from URI
        public MediaFile_Custom GetFilePickerFromUri(Uri uri)
        {
            // Resolves the path with the instance overload below. Names whose extension contains
            // mp3 or mp4 are rejected with a failure toast, jpg, jpeg and png images are
            // recompressed through CompressFile, and other files keep their original path. Any
            // exception returns null.
            try
            {
                var path = GetRealPathFromURI(this, uri);
                if (path != null)
                {
                    MediaFile_Custom sourceFile = new MediaFile_Custom();
                    string[] format = new string[] { "jpg", "jpeg", "png" };
                    string[] tyoeMedia = new string[] { "mp3", "mp4" };
                    // Example: /sdcard/DCIM/a.JPG gives jpg, which matches the image formats, so
                    // IsFile is false and the image is recompressed. A file named a.pdf gives pdf,
                    // so IsFile is true and CompressFile returns null.
                    string type = path.Split('.').Last().ToLower();
                    if (tyoeMedia.Any(str => type.Contains(str)))
                    {
                        new GlideToast.MakeToast(Xamarin.Forms.Forms.Context as MainActivity, "Không tìm thấy đường dẫn tập tin", 3000, "FAIL", 3).Show();
                        return null;
                    }
                    var IsFile = format.Any(str => type.Contains(str)) ? false : true;
                    var newpathFile = CompressFile(path, IsFile, type);
                    // A null or empty result from CompressFile falls back to the original path.
                    newpathFile = !string.IsNullOrEmpty(newpathFile) ? newpathFile : path;
                    sourceFile.Path = newpathFile;
                    return sourceFile;
                }
                else
                {
                    return null;
                }

            }
            catch (Exception ex)
            {
                return null;
            }
        }

        // Reads the whole file into memory in 1024-byte chunks; Read returns -1 at end of stream,
        // which ends the loop.
        public byte[] GetDataArrayFromURL(String path)
        {
            Java.IO.FileInputStream FIS = new Java.IO.FileInputStream(new Java.IO.File(path));
            if (FIS != null)
            {
                var baos = new Java.IO.ByteArrayOutputStream();

                byte[] buf = new byte[1024];
                int n;
                while (-1 != (n = FIS.Read(buf)))
                    baos.Write(buf, 0, n);
                return baos.ToByteArray();
            }
            return null;
        }

        // On KitKat and later, resolves document URIs by provider: primary-volume external-storage
        // documents, download documents through three downloads tables, and media documents
        // through the image, video or audio store. Non-document URIs read the _data column for the
        // content scheme or use the URI path for the file scheme. Any case left unresolved shows a
        // failure toast and returns null.
        public string GetRealPathFromURI(Android.Content.Context context, Uri uri)
        {
            var isKitKat = Build.VERSION.SdkInt >= BuildVersionCodes.Kitkat;
            if (isKitKat && DocumentsContract.IsDocumentUri(this, uri))
            {
                if (isExternalStorageDocument(uri))
                {
                    string docId = DocumentsContract.GetDocumentId(uri);
                    string[] split = docId.Split(':');
                    string type = split[0];
                    // Example: docId primary:DCIM/a.jpg splits into primary and DCIM/a.jpg, giving
                    // the external storage root plus /DCIM/a.jpg. Other volumes fall through to
                    // the toast.
                    if ("primary".Equals(type, StringComparison.OrdinalIgnoreCase))
                    {
                        return Android.OS.Environment.ExternalStorageDirectory + "/" + split[1];
                    }
                }
                else if (isDownloadsDocument(uri))
                {
                    string[] contentUriPrefixesToTry = new string[]{
                    "content://downloads/public_downloads",
                    "content://downloads/my_downloads",
                    "content://downloads/all_downloads"
            };

                    string id = DocumentsContract.GetDocumentId(uri);
                    // Prefixes are tried in order, and the first query that does not throw
                    // returns, even if it found no row and returns null.
                    foreach (string contentUriPrefix in contentUriPrefixesToTry)
                    {
                        var contentUri = ContentUris.WithAppendedId(Uri.Parse(contentUriPrefix), Convert.ToInt64(id));
                        try
                        {
                            return getDataColumn(context, contentUri, null, null);
                        }
                        catch (System.Exception ex)
                        {
                            //Maybe the exception was because the contentUri was not valid
                        }
                    }
                }
                else if (isMediaDocument(uri))
                {


                    var docId = DocumentsContract.GetDocumentId(uri);
                    String[] split = docId.Split(':');
                    String type = split[0];
                    Uri contentUri = null;
                    // A type other than image, video or audio leaves contentUri null for the query
                    // below.
                    if ("image".Equals(type))
                    {
                        contentUri = Android.Provider.MediaStore.Images.Media.ExternalContentUri;
                    }
                    else if ("video".Equals(type))
                    {
                        contentUri = Android.Provider.MediaStore.Video.Media.ExternalContentUri;
                    }
                    else if ("audio".Equals(type))
                    {
                        contentUri = Android.Provider.MediaStore.Audio.Media.ExternalContentUri;
                    }

                    var whereSelect = "_id=?";
                    // Example: media document video:17 queries the external video table with _id=?
                    // and 17.
                    var selectionArgs = new string[] { split[1] };

                    return getDataColumn(context, contentUri, whereSelect, selectionArgs);
                }

            }
            else
            {
                if ("content".Equals(uri.Scheme, StringComparison.OrdinalIgnoreCase))
                {
                    return getDataColumn(context, uri, null, null);
                }
                else if ("file".Equals(uri.Scheme, StringComparison.OrdinalIgnoreCase))
                {
                    return uri.Path;
                }
            }
            new GlideToast.MakeToast(Xamarin.Forms.Forms.Context as MainActivity, "Không tìm thấy đường dẫn tập tin", 3000, "FAIL", 3).Show();
            return null;
        }

        // Returns the _data column of the first row, or null when the query gives no cursor or no
        // rows. Query exceptions are not caught here, which lets the downloads loop move on to its
        // next prefix; the cursor is closed either way.
        public string getDataColumn(Android.Content.Context context, Uri uri, String selection, String[] selectionArgs)
        {
            Android.Database.ICursor cursor = null;
            var columnName = "_data";
            var projection = new[] { columnName };
            try
            {
                cursor = context.ContentResolver.Query(uri, projection,
                selection, selectionArgs, null);
                if (cursor != null && cursor.MoveToFirst())
                {
                    var index = cursor.GetColumnIndexOrThrow(columnName);
                    return cursor.GetString(index);
                }
            }
            finally
            {
                if (cursor != null)
                    cursor.Close();
            }
            return null;
        }

        // The byte count is divided in long arithmetic before the comparison, so only whole
        // megabytes count: 70,999,999 bytes gives 70 and passes, while 71,000,000 gives 71 and
        // fails.
        private bool CheckSizeFile(string path)
        {
            var limitSize = false;
            Java.IO.File f = new Java.IO.File(path);
            if (f != null)
            {
                double file_size = f.Length() / 1000000L;
                if (file_size <= MaxSize) 
                {
                    return true;
                }
            }
            return limitSize;
        }

        // These three checks tell providers apart by the URI authority alone.
        public bool isExternalStorageDocument(Uri uri)
        {
            return "com.android.externalstorage.documents".Equals(uri.Authority);
        }

        public bool isDownloadsDocument(Uri uri)
        {
            return "com.android.providers.downloads.documents".Equals(uri.Authority);
        }

        public bool isMediaDocument(Uri uri)
        {
            return "com.android.providers.media.documents".Equals(uri.Authority);
        }
        protected override void OnStop()
        {
            base.OnStop();
        }

        // Marks that the activity has been left, for example for the picker, so the next OnResume
        // reports back.
        protected override void OnPause()
        {
            base.OnPause();
            key = 1;

        }
        // After a pause, returning here sends null to subscribers and finishes the activity. After
        // an oversize pick, this is the step that closes the activity, because OnActivityResult,
        // which runs before OnResume, did not finish it.
        protected override void OnResume()
        {
            base.OnResume();
            if (key == 0)
                return;
            MediaSelected?.Invoke(this, new XViewEventArgs(nameof(MediaSelected), null));
            Finish();
        }
        #region private func

        // Non-image files return null so the caller keeps their original path. Images are rotated
        // upright, recompressed and saved under a millisecond-timestamp name with the original
        // extension, even though the bytes are JPEG.
        public string CompressFile(string path, bool isFile, string typeFile)
        {
            if (isFile)
            {
                return null;
            }

            byte[] dataArray = RotateImage(path);
            var nameNew = DateTime.Now.ToString("yyyyMMddHHmmssfff") + "." + typeFile;
            return SaveFile("Temp", dataArray, nameNew);
        }
        // Creates the collection folder under the public Pictures directory when it is missing,
        // writes the bytes and returns the full path; File.WriteAllBytes replaces any existing
        // file of that name.
        private string SaveFile(string collectionName, byte[] imageByte, string fileName)
        {
            var extDir = new Java.IO.File(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures), collectionName);
            if (!extDir.Exists())
            {
                extDir.Mkdirs();
            }
            var pictureFile = new Java.IO.File(extDir, fileName);
            File.WriteAllBytes(pictureFile.Path, imageByte);
            return pictureFile.Path;
        }
        // Decodes the file, copies it at its own size, rotates it by the EXIF angle when that
        // angle is not zero, and encodes it as JPEG at quality 50. Bitmaps are recycled and
        // disposed, and GC.Collect runs, so native pixel memory is freed before returning.
        private byte[] RotateImage(string path)
        {
            byte[] b;

            //This decodes the image from the passed in path
            Bitmap originalImage = BitmapFactory.DecodeFile(path);
            int rotation = GetRotation(path);

            int width = originalImage.Width;
            int height = originalImage.Height;

            // Resize the bitmap  
            Bitmap resizedBitmap = Bitmap.CreateScaledBitmap(originalImage, width, height, true);

            Bitmap rotatedBitmap = resizedBitmap;

            // When the rotation is zero, rotatedBitmap is the copy itself, so it is recycled only
            // once, at the end.
            if (rotation != 0)
            {
                //we rotate the image
                Matrix matrix = new Matrix();
                matrix.PostRotate(rotation);
                rotatedBitmap = Bitmap.CreateBitmap(resizedBitmap, 0, 0, resizedBitmap.Width, resizedBitmap.Height, matrix, true);
                resizedBitmap.Recycle();
                resizedBitmap.Dispose();
            }

            using (MemoryStream ms = new MemoryStream())
            {
                rotatedBitmap.Compress(Bitmap.CompressFormat.Jpeg, 50, ms);
                b = ms.ToArray();
            }

            originalImage.Recycle();
            rotatedBitmap.Recycle();
            //Clean up.
            originalImage.Dispose();
            rotatedBitmap.Dispose();

            GC.Collect();

            return b;
        }

        // Maps the EXIF orientation tag to clockwise degrees. A missing tag reads as Normal, and
        // mirrored or transposed orientations also give 0.
        private int GetRotation(string filePath)
        {
            using (var ei = new ExifInterface(filePath))
                switch ((Android.Media.Orientation)ei.GetAttributeInt(ExifInterface.TagOrientation, (int)Android.Media.Orientation.Normal))
                {
                    case Android.Media.Orientation.Rotate90:
                        return 90;
                    case Android.Media.Orientation.Rotate180:
                        return 180;
                    case Android.Media.Orientation.Rotate270:
                        return 270;
                    default:
                        return 0;
                }
        }
        #endregion

    }
}

namespace AppDashBoard.Droid.Extentions.SelectMutilFile
{
    #region ---  EVENT ACTION ---

    /// <summary>
    /// Each constructor sets only its own fields, and the others keep their defaults of null or 0;
    /// MediaSelected uses the name-and-object form.
    /// </summary>
    public class XViewEventArgs : EventArgs
    {
        public readonly string EventName;
        public readonly int EventIndex;
        public readonly string EventDesc;
        public readonly object CastObject;
        public XViewEventArgs(string eventName, int eventIndex)
        {
            EventName = eventName;
            EventIndex = eventIndex;
        }

        public XViewEventArgs(string eventName, object castObject)
        {
            EventName = eventName;
            CastObject = castObject;
        }
        public XViewEventArgs(string eventName, int eventIndex, string desc)
        {
            EventName = eventName;
            EventIndex = eventIndex;
            EventDesc = desc;
        }
    }
    #endregion
}
