/*
 * Dependency-service implementation of ISavePhotosToAlbum that sends media-scanner broadcasts for
 * the public Pictures directory, so the gallery picks up files stored there. It returns a task
 * that has already completed with true. The broadcasts are asynchronous, so the result does not
 * mean scanning has finished.
 */
using AppDashBoard.CustomRenderers;
using AppDashBoard.Droid.CustomRenderers;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Java.IO;
using Java.Nio.Channels;
using Java.Util;
using Microsoft.AppCenter.Crashes;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using Path = System.IO.Path;


[assembly: Xamarin.Forms.Dependency(typeof(ISaveToPhotoGalerry))]
namespace AppDashBoard.Droid.CustomRenderers
{
    public class ISaveToPhotoGalerry: ISavePhotosToAlbum
    {
  

        //method define in interface
        public Task<bool> SavePhotosWithFilePath(string _path)
        {
            string dirPath = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures).AbsolutePath;

            //update the gallery
            if ((int)Build.VERSION.SdkInt >= 19)
            {
                Intent mediaScanIntent = new Intent("android.intent.action.MEDIA_SCANNER_SCAN_FILE");
                Java.IO.File f = new Java.IO.File("file://" + Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures));
                Android.Net.Uri contentUri = Android.Net.Uri.FromFile(f);
                mediaScanIntent.SetData(contentUri);
                Android.App.Application.Context.SendBroadcast(mediaScanIntent);
            }

            // This broadcast is sent on every API level.
            Android.App.Application.Context.SendBroadcast(new Intent("android.intent.action.MEDIA_SCANNER_SCAN_FILE", Android.Net.Uri.FromFile(new Java.IO.File(dirPath))));
            return Task.FromResult(true);
        }

    }
}
