/*
 * Picks a template for each ArrayImage item by its LoaiFile string. It chooses among three
 * template instances built once in the constructor.
 */
using AppDashBoard.ViewModels.Modal;
using System;
using System.Diagnostics;
using Xamarin.Forms;

namespace AppDashBoard.Modal.DataTemplates.MediaView
{
    /// <summary>
    /// Tùy theo loại file, hiển thị dataTemplate tương ứng
    /// </summary>
    public class MediaViewTemplate : DataTemplateSelector
    {
        private readonly DataTemplate ImageViewTemplate;
        private readonly DataTemplate VideoViewTemplate;
        private readonly DataTemplate FileViewTemplate;

        /// <summary>
        /// The templates are built once and returned for every matching item, so the selector never
        /// creates a new DataTemplate per row.
        /// </summary>
        public MediaViewTemplate()
        {
            // Init data Template
            ImageViewTemplate = new DataTemplate(typeof(ImageViewTemplateXAML));
            VideoViewTemplate = new DataTemplate(typeof(VideoViewTemplateXAML));
            FileViewTemplate = new DataTemplate(typeof(FileViewTemplateXAML));
        }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            try
            {
                ArrayImage media = (ArrayImage)item;
                // The null-conditional sends a null item to the default branch, so a null item, a
                // null LoaiFile, or any value other than "1" or "2" gets FileViewTemplate.
                switch (media?.LoaiFile)
                {
                    case "1": return ImageViewTemplate;
                    case "2": return VideoViewTemplate;
                    default: return FileViewTemplate;
                }
            }
            catch (Exception)
            {
                // Reached when the item is not an ArrayImage. It pauses an attached debugger, then
                // falls back to the file template.
                Debugger.Break();
                return FileViewTemplate;
            }
        }
    }
}
