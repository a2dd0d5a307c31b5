/*
 * Opens files in whichever installed app the user picks from an Android chooser. The two
 * local-file methods resolve a name against the app's private files directory. They wrap it in a
 * FileProvider content URI on API 24 and later, or in a raw file URI before that, and grant the
 * receiving app read and write access. When no app handles the intent they show a toast instead of
 * the chooser. The online variant passes a URL straight to the chooser, with a MIME type guessed
 * from its extension, and each method catches any exception and ends in Debugger.Break.
 */
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Webkit;
using Android.Widget;
using AppDashBoard.Droid.Extentions;
using AppDashBoard.Droid.Models;
using AppDashBoard.Interfaces;
using AndroidX.Core.Content;
using System;
using System.Diagnostics;
using System.IO;
using Xamarin.Forms;
using Uri = Android.Net.Uri;
using File = Java.IO.File;

[assembly: Dependency(typeof(DocumentViewer_Droid))]
namespace AppDashBoard.Droid.Extentions
{
    public class DocumentViewer_Droid : IDocumentViewer
    {
        public void ShowDocumentFile(string filepath)
        {
            try
            {
                // The authority is the package name plus a fixed suffix, so it has to match the
                // FileProvider declared for the app; GetUriForFile throws for a file outside the
                // paths that provider exposes.
                string authority = Forms.Context.ApplicationContext.PackageName + ".fileprovider";

                // Example: a filepath of Report.PDF is lowercased to report.pdf, which gives the
                // extension pdf and the MIME type MimeTypeMap holds for it. An extension it does
                // not know yields null.
                var mime = MimeTypeMap.Singleton.GetMimeTypeFromExtension(MimeTypeMap.GetFileExtensionFromUrl(filepath.ToLower()));

                // The wildcard type lets the chooser offer any app when the type cannot be
                // guessed.
                if (mime == null)
                    mime = "*/*";

                Uri contentUri;
                Intent intent = new Intent(Intent.ActionView);
                // Path.Combine places filepath under FilesDir; a rooted filepath is used as it
                // stands instead.
                var newFile = new File(Path.Combine(Forms.Context.FilesDir.Path, filepath));
                // From API 24 a content URI from the FileProvider is used; older versions pass a
                // raw file URI.
                if ((int)Build.VERSION.SdkInt >= 24)
                {
                    contentUri = FileProvider.GetUriForFile(Forms.Context.ApplicationContext, authority, newFile);
                }
                else
                {
                    contentUri = Uri.FromFile(newFile);
                }
                intent.SetDataAndType(contentUri, mime);
                // The grant flags let the chosen app read and write through the content URI.
                // NewTask allows the start from a non-activity context, and NoHistory keeps the
                // viewer off the back stack once it is left.
                intent.AddFlags(ActivityFlags.GrantReadUriPermission | ActivityFlags.GrantWriteUriPermission);
                intent.AddFlags(ActivityFlags.NoHistory | ActivityFlags.NewTask);
                PackageManager pm = Forms.Context.ApplicationContext.PackageManager;
                // ResolveActivity returns null when no installed app accepts this URI and type,
                // and that case becomes a toast instead of an empty chooser.
                if (intent.ResolveActivity(pm) != null)
                {
                    Forms.Context.StartActivity(Intent.CreateChooser(intent, "Chọn ứng dụng"));
                }
                else
                {
                    Android.Widget.Toast.MakeText(Forms.Context, "Không tìm thấy ứng dụng mở file !", ToastLength.Long).Show();
                }
            }
            catch (System.Exception ex)
            {

                Debugger.Break();
            }

        }
        /// <summary>
        /// Same flow as the one-argument overload, except that the caller's MIME type is used as
        /// given, with no guessing and no wildcard fallback.
        /// </summary>
        public void ShowDocumentFile(string filepath,string mimeType)
        {
            try
            {
                string authority = Forms.Context.ApplicationContext.PackageName + ".fileprovider";
                Uri contentUri;
                var newFile = new File(Path.Combine(Forms.Context.FilesDir.Path, filepath));
                if ((int)Build.VERSION.SdkInt >= 24)
                {
                    contentUri = FileProvider.GetUriForFile(Forms.Context.ApplicationContext, authority, newFile);
                }
                else
                {
                    contentUri = Uri.FromFile(newFile);
                }

                Intent intent = new Intent(Intent.ActionView);
                intent.SetDataAndType(contentUri, mimeType);
                intent.AddFlags(ActivityFlags.GrantReadUriPermission | ActivityFlags.GrantWriteUriPermission);
                intent.AddFlags(ActivityFlags.NoHistory | ActivityFlags.NewTask);
                PackageManager pm = Forms.Context.ApplicationContext.PackageManager;
                if (intent.ResolveActivity(pm) != null)
                {
                    Forms.Context.StartActivity(Intent.CreateChooser(intent, "Chọn ứng dụng"));
                }
                else
                {
                    Android.Widget.Toast.MakeText(Forms.Context, "Không tìm thấy ứng dụng mở file !", ToastLength.Long).Show();
                }
               
            }
            catch (System.Exception ex)
            {

                Debugger.Break();
            }
        }
        /// <summary>
        /// Example: a url ending in /report.pdf gives the extension .pdf, which is trimmed to pdf
        /// before the MIME lookup. A url without an extension leaves the type null, so the intent
        /// carries only the URI.
        /// </summary>
        public void ShowOnlineFile(string url)
        {
            try
            {
                var ext = System.IO.Path.GetExtension(url);
                string mimeType = null;
                if (!string.IsNullOrWhiteSpace(ext))
                {
                    ext = ext.Trim('.', ' ');
                    mimeType = MimeTypeMap.Singleton.GetMimeTypeFromExtension(ext);
                }
                var uri = Android.Net.Uri.Parse(url);
                Intent intent = new Intent(Intent.ActionView);
                intent.SetDataAndType(uri, mimeType);
                // SetFlags replaces any earlier flags. Unlike the local-file methods, there is no
                // ResolveActivity check before the chooser starts.
                intent.SetFlags(ActivityFlags.ClearWhenTaskReset
                    | ActivityFlags.NewTask);
                Forms.Context.StartActivity(Intent.CreateChooser(intent, "Chọn ứng dụng"));
            }
            catch (System.Exception ex)
            {

                Debugger.Break();
            }
        }
    }
}
