using System;
using System.Globalization;
using Xamarin.Forms;

namespace Galnoro.Mobile.Core.Converters
{
    /// <summary>
    /// Turns a resource key into the Style of that key in the application's resources (App.xaml),
    /// or null when the key is empty or unknown.
    /// </summary>
    public class StringToStyleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var key = value as string;
            if (string.IsNullOrEmpty(key))
                return null;

            Application.Current.Resources.TryGetValue(key, out var style);
            return style as Style;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
