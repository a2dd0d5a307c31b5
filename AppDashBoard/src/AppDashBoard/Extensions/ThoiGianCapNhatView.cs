/*
 * Puts a bindable DateTime value on a content view, so a time can be supplied through data
 * binding; the constructor adds nothing.
 */
using Autofac;
using System;
using Xamarin.Forms;

namespace AppDashBoard.Extensions
{
    public class ThoiGianCapNhatView : ContentView
    {
        #region Properties

        /// <summary>
        /// DateTime.Now is read once, when the static field initializes, so unbound instances all
        /// share that moment rather than their own creation time.
        /// </summary>
        public static readonly BindableProperty ThoiGianProperty =
                BindableProperty.Create(nameof(ThoiGian),
                                        typeof(DateTime),
                                        typeof(ThoiGianCapNhatView),
                                        DateTime.Now);

        public DateTime ThoiGian
        {
            get => (DateTime)GetValue(ThoiGianProperty);
            set => SetValue(ThoiGianProperty, value);
        }
        #endregion

        #region Constructor
        public ThoiGianCapNhatView()
        {
        }

        #endregion
    }
}
