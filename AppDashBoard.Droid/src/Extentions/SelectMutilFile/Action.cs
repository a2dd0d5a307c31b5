/*
 * Defines one shared string constant, ActionPickMultiple, for use as an action identifier.
 */
using System;

namespace AppDashBoard.Droid.Extentions.SelectMutilFile
{
    public static class Action
    {
        public const String ActionPickMultiple = "com.example.dashboard.Android.CustomGalleryActivity";
    }
} 
