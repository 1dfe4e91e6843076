/*
 * Gives an Android view a filled, rounded rectangle background with a 1-pixel border. The colours
 * and radius come from the shared RoundedEffect attached to the element. All work happens on
 * attach, and detaching leaves the background in place.
 */
using System;
using System.Linq;
using Android.Graphics.Drawables;
using Galnoro.Mobile.Core.Effects;
using Galnoro.Mobile.Droid.Renderer;
using Xamarin.Forms.Platform.Android;
using Color = Android.Graphics.Color;

[assembly: Xamarin.Forms.ResolutionGroupName("Galnoro")]
[assembly: Xamarin.Forms.ExportEffect(typeof(Galnoro.Mobile.Droid.Effects.RoundedEffect), "RoundedEffect")]

namespace Galnoro.Mobile.Droid.Effects
{
    public class RoundedEffect : PlatformEffect
    {
        protected override void OnAttached()
        {
            // The background goes on the native control, or on the container when the element has
            // none.
            var control = Control ?? Container;
            var effect = (Core.Effects.RoundedEffect)Element.Effects.FirstOrDefault(c => c is Core.Effects.RoundedEffect);

            var shape = new GradientDrawable();
            shape.SetShape(ShapeType.Rectangle);
            shape.SetColor(effect.BackgroundColor.ToAndroid());
            shape.SetStroke(1, effect.BorderColor.ToAndroid());
            // Radius is given in dp and converted with the entry renderer's helper, so a radius of
            // 10 at density 2.0 becomes 20 pixels.
            shape.SetCornerRadius(RoundedEntryRenderer.DpToPixels(control.Context, Convert.ToSingle(effect.Radius)));
            
            control.SetBackground(shape);
        }

        protected override void OnDetached()
        {
            
        }
    }
}
