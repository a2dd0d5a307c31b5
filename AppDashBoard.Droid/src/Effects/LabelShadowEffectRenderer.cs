/*
 * Android side of LabelShadowEffect, resolved as this assembly's resolution group name plus
 * "LabelShadowEffect". On attach it finds the LabelShadowEffect among the element's effects and
 * copies its radius, offsets and colour into the TextView's shadow layer. Errors are written to
 * the console instead of thrown.
 */
using System;
using System.Linq;
using AppDashBoard.Droid.Effects;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;


[assembly: ExportEffect(typeof(LabelShadowEffectRenderer), "LabelShadowEffect")]
namespace AppDashBoard.Droid.Effects
{
    public class LabelShadowEffectRenderer : PlatformEffect
    {
        protected override void OnAttached()
        {

            try
            {
                // A control that is not a TextView gives null here, and the resulting exception on
                // SetShadowLayer is caught below.
                var label = Control as TextView;
               
                // When several such effects are attached, only the first one's values are used;
                // when none is found, no shadow is set.
                var shadowEffect = (AppDashBoard.Effects.LabelShadowEffect)Element.Effects.FirstOrDefault(e => e is AppDashBoard.Effects.LabelShadowEffect);
                if (shadowEffect != null)
                {
                    float radius = shadowEffect.Radius;
                    float distanceX = shadowEffect.DistanceX;
                    float distanceY = shadowEffect.DistanceY;
                    Android.Graphics.Color color = shadowEffect.Color.ToAndroid();
                    label.SetShadowLayer(radius, distanceX, distanceY, color);
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Cannot set property on attached control. Error: ", ex.Message);
            }
        }

        protected override void OnDetached()
        {
        }
    }
}
