/*
 * Subclasses ContentPage to add a bindable flag, false by default, and a plain action property;
 * this class only stores both and never reads them itself.
 */
using System;
using Xamarin.Forms;

namespace AppDashBoard.CustomRenderers
{
    public class ContentPageNavBarBackCustom : ContentPage
    {
        public static readonly BindableProperty EnableBackButtonOverrideProperty =
        BindableProperty.Create(nameof(EnableBackButtonOverride), typeof(bool), typeof(ContentPageNavBarBackCustom), false);

        /// <summary>
        /// Ordinary property, not bindable, so it starts null and cannot be data-bound.
        /// </summary>
        public Action CustomBackButtonAction { get; set; }

        public bool EnableBackButtonOverride
        {
            get { return (bool)GetValue(EnableBackButtonOverrideProperty); }
            set { SetValue(EnableBackButtonOverrideProperty, value); }
        }
    }
}
