/*
 * Renders the shared CustomButtonCenter button on Android. It keeps the native button's horizontal
 * text gravity in step with HorizontalTextAlignment and turns off forced upper-case text.
 * Alignment is applied when an element attaches and again whenever that property changes, both
 * through SetTextAlignment.
 */
using System.ComponentModel;
using AppDashBoard.Droid.CustomRenderers;
using Android.Widget;
using Xamarin.Forms.Platform.Android.AppCompat;

[assembly: Xamarin.Forms.ExportRenderer(typeof(AppDashBoard.CustomRenderers.CustomButtonCenter), typeof(CustomButtonCenter_Android))]

namespace AppDashBoard.Droid.CustomRenderers
{
    public class CustomButtonCenter_Android : ButtonRenderer
	{
        /// <summary>
        /// Casts the base element, so the renderer expects a CustomButtonCenter and no other
        /// Button.
        /// </summary>
        public new AppDashBoard.CustomRenderers.CustomButtonCenter Element => (AppDashBoard.CustomRenderers.CustomButtonCenter)base.Element;

        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Xamarin.Forms.Button> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement == null)
            {
                return;
            }

            SetTextAlignment();

            Control.SetAllCaps(false);
        }

		protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			base.OnElementPropertyChanged(sender, e);

			if (e.PropertyName == AppDashBoard.CustomRenderers.CustomButtonCenter.HorizontalTextAlignmentProperty.PropertyName)
			{
				SetTextAlignment();
			}
		}

		/// <summary>
		/// Replaces Gravity as a whole, so any vertical gravity is cleared; for example, Center
		/// yields CenterHorizontal alone.
		/// </summary>
		public void SetTextAlignment()
		{
            this.Control.Gravity = Element.HorizontalTextAlignment.ToHorizontalGravityFlags();
		}
	}
}
