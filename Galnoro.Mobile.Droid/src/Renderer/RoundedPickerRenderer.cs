/*
 * Picker renderer that, when an element is attached, replaces the native background with a named
 * drawable. It sets padding of 7 dp on the left and right and 13 dp on the top and bottom.
 */
using Android.Content;
using Galnoro.Mobile.Core.Controls;
using Galnoro.Mobile.Droid.Renderer;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(RoundedPicker), typeof(RoundedPickerRenderer))]

namespace Galnoro.Mobile.Droid.Renderer
{
    public class RoundedPickerRenderer : PickerRenderer
    {
        private readonly Context context;
        public RoundedPickerRenderer(Context context) : base(context)
        {
            this.context = context;
        }

        /// <summary>
        /// Same conversion as the entry renderer's helper, but truncated to int, so 7 dp at density
        /// 1.5 gives 10.5, which becomes 10.
        /// </summary>
        public static int DpToPixels(Context context, float valueInDp)
        {
            var metrics = context.Resources.DisplayMetrics;
            return (int)Android.Util.TypedValue.ApplyDimension(Android.Util.ComplexUnitType.Dip, valueInDp, metrics);
        }
        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Xamarin.Forms.Picker> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                Control.SetBackground(ResourceManager.GetDrawable(context, "shape_picker_arrow.xml"));
                Control.SetPadding(DpToPixels(context, 7), DpToPixels(context, 13), DpToPixels(context, 7), DpToPixels(context, 13));
            }
        }
    }
}
