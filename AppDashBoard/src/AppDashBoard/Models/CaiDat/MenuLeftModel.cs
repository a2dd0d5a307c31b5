/*
 * Plain menu entry whose UrlPage holds a System.Type, not a URL string.
 */
using System;

namespace AppDashBoard.Models.CaiDat
{
    public class MenuLeftModel
    {
        public string ID { get; set; }
        public string TenChucNang { get; set; }
        public string Icon { get; set; }
        public Type UrlPage { get; set; }
    }
}
