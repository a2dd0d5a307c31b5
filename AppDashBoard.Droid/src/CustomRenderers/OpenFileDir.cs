/*
 * Maps a directory name to a path under Android's external storage root, such as "Docs" to
 * "<root>/Docs", for shared code through the Xamarin.Forms DependencyService.
 */
using System;
using AppDashBoard.Droid.CustomRenderers;
using AppDashBoard.Interfaces;
using Xamarin.Forms;

[assembly: Dependency(typeof(OpenFileDir))]
namespace AppDashBoard.Droid.CustomRenderers
{
    public class OpenFileDir : IOpenFileDir
    {
        public string DirectoryPath(string directoryName)
        {
            return System.IO.Path.Combine(Android.OS.Environment.ExternalStorageDirectory.Path, directoryName);
        }
    }
}
