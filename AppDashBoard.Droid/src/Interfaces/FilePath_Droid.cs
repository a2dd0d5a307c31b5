/*
 * Builds storage paths: a Documents/AlteZa subfolder path under external storage and a subfolder
 * path under public Pictures.
 */
using System;
using System.IO;
using Android.OS;
using AppDashBoard.Interfaces;

namespace AppDashBoard.Droid.Interfaces
{
    public class FilePath_Droid: IFilePath
    {   
        public string DocumentDirectoryPath(string directoryName) {
            string dir = Android.OS.Environment.ExternalStorageDirectory.AbsolutePath + "/Documents";

            Java.IO.File folder = new Java.IO.File(dir);

            bool success = true;
            if (!folder.Exists())
            {
                // Only Documents is created, with Mkdir; the AlteZa and requested folders are not
                // created here, and a failed Mkdir returns null.
                success = folder.Mkdir();
            }
            if (success)
            {
                Java.IO.File direction = new Java.IO.File(folder.Path, "AlteZa");
                return System.IO.Path.Combine(direction.Path, directoryName);
            }
            else
            {
                return null;
            }
        }

        public string PictureDirectoryPath(string pictureDirectoryPath) { 
            // If the Pictures directory is null the result is just '/' plus the name.
            return Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures)?.ToString() + "/" + pictureDirectoryPath; 
        }
    }
}
