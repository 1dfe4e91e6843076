/*
 * Entry renderer that, on attach, can replace the native background with a rounded, bordered
 * rectangle and applies a fixed padding unless the element turns it off. It also provides the
 * dp-to-pixel helper that RoundedEffect uses.
 */
using System;

using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;

using AndroidX.Core.Content;

using Galnoro.Mobile.Core.Controls;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using Color = Android.Graphics.Color;

[assembly: ExportRenderer(typeof(RoundedEntry), typeof(Galnoro.Mobile.Droid.Renderer.RoundedEntryRenderer))]

namespace Galnoro.Mobile.Droid.Renderer
{
    public class RoundedEntryRenderer : EntryRenderer
    {
        /// <summary>
        /// Scales dp by the display density without rounding, so 3 dp at density 2.0 gives 6.0
        /// pixels.
        /// </summary>
        public static float DpToPixels(Context context, float valueInDp)
        {
            DisplayMetrics metrics = context.Resources.DisplayMetrics;
            return TypedValue.ApplyDimension(ComplexUnitType.Dip, valueInDp, metrics);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Entry> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                var entry = (RoundedEntry)Element;

                if (entry.IsCurvedCornersEnabled)
                {
                    GradientDrawable shape = new GradientDrawable();
                    shape.SetShape(ShapeType.Rectangle);
                    shape.SetColor(entry.BackgroundColor.ToAndroid());
                    // BorderWidth goes to SetStroke as raw pixels, while CornerRadius is first
                    // converted from dp.
                    shape.SetStroke(entry.BorderWidth, entry.BorderColor.ToAndroid());
                    shape.SetCornerRadius(DpToPixels(Context, Convert.ToSingle(entry.CornerRadius)));
                    Control.SetBackground(shape);
                }

                if (!entry.DisableDefaultPadding)
                {
                    // The horizontal padding is 3 dp converted and truncated to int. The vertical
                    // 15 is raw pixels, so it does not scale with density.
                    Control.SetPadding((int)DpToPixels(Context, 3),
                                   15, (int)DpToPixels(Context, 3), 15);
                }
            }
        }
    }
}
