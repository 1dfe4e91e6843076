/*
 * Turns TextChangedEventArgs into its new text, so an event's arguments can be bound as a plain
 * string.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Galnoro.Mobile.Core.Converters
{
    public class TextChangedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var args = value as TextChangedEventArgs;

            // Any other value, including null, yields null.
            return args?.NewTextValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
