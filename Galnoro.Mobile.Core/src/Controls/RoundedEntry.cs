/*
 * Entry control extended with bindable border color, border width, corner radius, a curved-corner
 * switch and a padding switch; the class only stores these values and draws nothing itself. The
 * width and radius defaults depend on the platform the app runs on, chosen once when the static
 * constructor registers the properties.
 */
using Xamarin.Forms;

namespace Galnoro.Mobile.Core.Controls
{
    public class RoundedEntry : Entry
    {
        public static readonly BindableProperty BorderColorProperty;
        public static readonly BindableProperty BorderWidthProperty;
        public static readonly BindableProperty CornerRadiusProperty;
        public static readonly BindableProperty IsCurvedCornersEnabledProperty;
        public static readonly BindableProperty DisableDefaultPaddingProperty;

        public Color BorderColor
        {
            get { return (Color)GetValue (BorderColorProperty); }
            set { SetValue (BorderColorProperty, value); }
        }

        public int BorderWidth
        {
            get { return (int)GetValue (BorderWidthProperty); }
            set { SetValue (BorderWidthProperty, value); }
        }

        public double CornerRadius
        {
            get { return (double)GetValue (CornerRadiusProperty); }
            set { SetValue (CornerRadiusProperty, value); }
        }

        public bool IsCurvedCornersEnabled
        {
            get { return (bool)GetValue (IsCurvedCornersEnabledProperty); }
            set { SetValue (IsCurvedCornersEnabledProperty, value); }
        }

        public bool DisableDefaultPadding
        {
            get { return (bool)GetValue (DisableDefaultPaddingProperty); }
            set { SetValue (DisableDefaultPaddingProperty, value); }
        }

        /// <summary>
        /// Returns 1 on iOS and 2 on every other platform; it is read once, so the result becomes
        /// the default for all instances.
        /// </summary>
        static int GetDefaultBorderWidth ()
        {
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    return 1;
                default:
                    return 2;
            }
        }

        /// <summary>
        /// Same platform split as the border width: 6 on iOS, 7 elsewhere.
        /// </summary>
        static double GetDefaultCornerRadius ()
        {
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    return 6;
                default:
                    return 7;
            }
        }

        /// <summary>
        /// Registration happens here so every property exists before any instance is built; by
        /// default the border is gray, curved corners are on and default padding stays enabled.
        /// </summary>
        static RoundedEntry ()
        {
            BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(RoundedEntry), Color.Gray);
            BorderWidthProperty = BindableProperty.Create(nameof(BorderWidth), typeof(int), typeof(RoundedEntry), GetDefaultBorderWidth());
            CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(double), typeof(RoundedEntry), GetDefaultCornerRadius());
            IsCurvedCornersEnabledProperty = BindableProperty.Create(nameof(IsCurvedCornersEnabled), typeof(bool), typeof(RoundedEntry), true);
            DisableDefaultPaddingProperty = BindableProperty.Create(nameof(DisableDefaultPadding), typeof(bool), typeof(RoundedEntry), false);
        }
    }
}
