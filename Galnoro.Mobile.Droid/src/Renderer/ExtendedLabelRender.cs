/*
 * Applies the extended label's font size and its bold, underline and strike-through options to the
 * native text view. On attach, UpdateUi sets the size and adds the paint flag for each option that
 * is true. Later, a change to any of the three options sets or clears just its own flag bit. Font
 * size is applied only in the attach pass here.
 */
using Android.Content;
using Android.Widget;
using Xamarin.Forms.Platform.Android;
using Galnoro.Mobile.Core.Controls;
using Xamarin.Forms;
using Galnoro.Mobile.Droid.Renderer;
using Label = Xamarin.Forms.Label;
using System.ComponentModel;
using Android.Graphics;

[assembly: ExportRenderer(typeof(ExtendedLabel), typeof(ExtendedLabelRender))]

namespace Galnoro.Mobile.Droid.Renderer
{
    public class ExtendedLabelRender : LabelRenderer
    {
        public ExtendedLabelRender(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);

            var view = (ExtendedLabel)Element;

            UpdateUi(view, Control);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            var view = (ExtendedLabel)Element;

            if (e.PropertyName == ExtendedLabel.IsBoldProperty.PropertyName)
            {
                // OR-ing sets the fake-bold bit and AND-ing with its complement clears it, so the
                // other paint flags, such as underline, are kept. The two branches below work the
                // same way.
                Control.PaintFlags = view.IsBold ? Control.PaintFlags | PaintFlags.FakeBoldText : Control.PaintFlags & ~PaintFlags.FakeBoldText;
            }

            if (e.PropertyName == ExtendedLabel.IsUnderlineProperty.PropertyName)
            {
                Control.PaintFlags = view.IsUnderline ? Control.PaintFlags | PaintFlags.UnderlineText : Control.PaintFlags & ~PaintFlags.UnderlineText;
            }

            if (e.PropertyName == ExtendedLabel.IsStrikeThroughProperty.PropertyName)
            {
                Control.PaintFlags = view.IsStrikeThrough ? Control.PaintFlags | PaintFlags.StrikeThruText : Control.PaintFlags & ~PaintFlags.StrikeThruText;
            }
        }

        static void UpdateUi(ExtendedLabel view, TextView control)
        {
            // A zero or negative FontSize leaves the native size alone. A positive value goes to
            // TextSize, which Android reads as scaled pixels.
            if (view.FontSize > 0)
                control.TextSize = (float)view.FontSize;

            // Flags are only added in this pass, so a false option leaves whatever bit the control
            // already has.
            if (view.IsBold)
            {
                control.PaintFlags = control.PaintFlags | PaintFlags.FakeBoldText;
            }

            if (view.IsUnderline)
            {
                control.PaintFlags = control.PaintFlags | PaintFlags.UnderlineText;
            }

            if (view.IsStrikeThrough)
            {
                control.PaintFlags = control.PaintFlags | PaintFlags.StrikeThruText;
            }
        }
    }
}
