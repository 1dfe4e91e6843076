/*
 * Adds three on/off text decorations to a Label, each stored in a bindable property that defaults
 * to false, so it can be set from bindings and styles. Nothing here draws them.
 */
using Xamarin.Forms;

namespace Galnoro.Mobile.Core.Controls
{
    /// <summary>
    /// Label with bold, underline and strike-through, drawn by the platform's renderer.
    /// </summary>
    public class ExtendedLabel : Label
    {
        /// <summary>
        /// Each flag starts false, so a plain ExtendedLabel looks like a Label until one of them is
        /// set.
        /// </summary>
        public static readonly BindableProperty IsBoldProperty = BindableProperty.Create(nameof(IsBold), typeof(bool), typeof(ExtendedLabel), false);
        public static readonly BindableProperty IsUnderlineProperty = BindableProperty.Create(nameof(IsUnderline), typeof(bool), typeof(ExtendedLabel), false);
        public static readonly BindableProperty IsStrikeThroughProperty = BindableProperty.Create(nameof(IsStrikeThrough), typeof(bool), typeof(ExtendedLabel), false);

        public bool IsBold
        {
            get { return (bool)GetValue(IsBoldProperty); }
            set { SetValue(IsBoldProperty, value); }
        }

        public bool IsUnderline
        {
            get { return (bool)GetValue(IsUnderlineProperty); }
            set { SetValue(IsUnderlineProperty, value); }
        }

        public bool IsStrikeThrough
        {
            get { return (bool)GetValue(IsStrikeThroughProperty); }
            set { SetValue(IsStrikeThroughProperty, value); }
        }
    }
}
