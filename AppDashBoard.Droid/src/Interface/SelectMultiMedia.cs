/*
 * Launches the system picker for images or files once storage read permission is held, and
 * prepares picked photos by shrinking, straightening and re-saving them. NewFilePart chains
 * RotateImage, which applies GetRotation's EXIF angle, with SaveFile, which writes into a
 * TmpPictures folder under public Pictures; ClearFiles deletes such a copy later. The pickers only
 * start an activity for result, so chosen items reach the activity's result callback rather than
 * these methods.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using AppDashBoard.Interfaces;
using Java.IO;
using Java.Lang;
using Xamarin.Essentials;
using Xamarin.Forms;
using IOPath = System.IO.Path;

namespace AppDashBoard.Droid.Interface
{
    public class SelectMultiMedia : Java.Lang.Object, ISelectMultiMedia
    {
        /// <summary>
        /// async void, so callers cannot await it; every exception is caught here and shown as a
        /// toast.
        /// </summary>
        public async void OpenGallery()
        {
            try
            {
                var storageStatus = await Xamarin.Essentials.Permissions.CheckStatusAsync<Xamarin.Essentials.Permissions.StorageRead>();
                // Permission is requested only when not already granted; an Unknown result
                // afterwards shows no toast.
                if (storageStatus != PermissionStatus.Granted)
                {
                    storageStatus = await Xamarin.Essentials.Permissions.RequestAsync<Xamarin.Essentials.Permissions.StorageRead>();
                }

                if (storageStatus == Xamarin.Essentials.PermissionStatus.Granted)
                {
                    Intent intent = new Intent(Intent.ActionPick);
                    intent.SetType("image/*");
                    // SetAction below replaces ActionPick, so the chooser gets a GET_CONTENT
                    // intent for images with multiple selection allowed, under request code 1000.
                    intent.PutExtra(Intent.ExtraAllowMultiple, true);
                    intent.SetAction(Intent.ActionGetContent);
                    ((Activity)Forms.Context).StartActivityForResult(Intent.CreateChooser(intent, "Select photo"), 1000);
                }
                else if (storageStatus != PermissionStatus.Unknown)
                {
                    Toast.MakeText(Forms.Context, "Permission Denied. Can not continue, try again.", ToastLength.Long).Show();
                }
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
                Toast.MakeText(Forms.Context, "Error. Can not continue, try again.", ToastLength.Long).Show();
            }
        }

        public string NewFilePart(string path)
        {
            // The extension is the text after the last '.', e.g. jpg for a/b.jpg; a path with no
            // dot yields the whole path.
            string ext = path.Split('.').Last();
            byte[] imgBytes = RotateImage(path);
            // The name is a local timestamp down to milliseconds; two calls in the same
            // millisecond produce the same name and the later write replaces the earlier file.
            return SaveFile("TmpPictures", imgBytes, DateTime.Now.ToString("yyyyMMddHHmmssfff") + "." + ext);
        }
        private string SaveFile(string collectionName, byte[] imageByte, string fileName)
        {
            // Mkdirs creates missing parent folders too.
            global::Java.IO.File documentsDirectory = new global::Java.IO.File(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures), collectionName);
            if (!documentsDirectory.Exists())
            {
                documentsDirectory.Mkdirs();
            }
            global::Java.IO.File file = new global::Java.IO.File(documentsDirectory, fileName);
            System.IO.File.WriteAllBytes(file.Path, imageByte);
            return file.Path;
        }
        private byte[] RotateImage(string path)
        {
            byte[] imageByte;
            Bitmap originalImage = BitmapFactory.DecodeFile(path);
            int rotation = GetRotation(path);

            // Both sides are cut to a quarter and truncated, e.g. 4000x3000 becomes 1000x750,
            // about one sixteenth of the pixels.
            double widthTemp = originalImage.Width * 0.25;
            double heightTemp = originalImage.Height * 0.25;
            Bitmap resizedImage = Bitmap.CreateScaledBitmap(originalImage, (int)widthTemp, (int)heightTemp, true);
            Bitmap nextImage = resizedImage;

            // Without rotation nextImage is the scaled bitmap itself and is released once below;
            // with rotation the scaled bitmap is released here after the rotated copy exists.
            if (rotation != 0)
            {
                Matrix matrix = new Matrix();
                matrix.PostRotate(rotation);
                nextImage = Bitmap.CreateBitmap(resizedImage, 0, 0, resizedImage.Width, resizedImage.Height, matrix, true);
                resizedImage.Recycle();
                resizedImage.Dispose();
            }
            //convert to bytes
            using (MemoryStream stream = new MemoryStream())
            {
                // Output is always JPEG at quality 90, whatever extension the file name keeps.
                nextImage.Compress(Bitmap.CompressFormat.Jpeg, 90, stream);
                imageByte = stream.ToArray();
            }
            //dispose the current bitmap created.
            originalImage.Recycle();
            nextImage.Recycle();
            originalImage.Dispose();
            nextImage.Dispose();
            System.GC.Collect();

            return imageByte;
        }
        private int GetRotation(string filePath)
        {
            using (ExifInterface exif = new ExifInterface(filePath))
            {
                // A missing orientation tag counts as Normal; mirrored and transposed orientations
                // also fall to the default and get no rotation.
                switch ((Android.Media.Orientation)exif.GetAttributeInt(ExifInterface.TagOrientation, (int)Android.Media.Orientation.Normal))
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
        }


        public void ClearFiles(string path)
        {
            if (System.IO.File.Exists(path))
            {
                System.IO.File.Delete(path);
            }
        }

        /// <summary>
        /// Returns null on every path; the picked document arrives through the activity result
        /// under request code 10.
        /// </summary>
        public async Task<string> SelectSigleFile()
        {
            try
            {
                var storageStatus = await Xamarin.Essentials.Permissions.CheckStatusAsync<Xamarin.Essentials.Permissions.StorageRead>();
                if (storageStatus != PermissionStatus.Granted)
                {
                    storageStatus = await Xamarin.Essentials.Permissions.RequestAsync<Xamarin.Essentials.Permissions.StorageRead>();
                }

                if (storageStatus == Xamarin.Essentials.PermissionStatus.Granted)
                {
                    Intent intent = new Intent(Intent.ActionPick);
                    intent.SetType("application/*");
                    intent.SetAction(Intent.ActionGetContent);
                    ((Activity)Forms.Context).StartActivityForResult(Intent.CreateChooser(intent, "Select File"), 10);
                }
                else if (storageStatus != PermissionStatus.Unknown)
                {
                    Toast.MakeText(Forms.Context, "Permission Denied. Can not continue, try again.", ToastLength.Long).Show();
                }

                return null;
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
                Toast.MakeText(Forms.Context, "Error. Can not continue, try again.", ToastLength.Long).Show();
                return null;
            }
        }
    }
}
