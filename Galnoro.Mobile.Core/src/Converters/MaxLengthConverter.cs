/*
 * Shortens a bound string to at most the number of characters given in the parameter. For example,
 * "Hello world" with parameter 5 gives "Hello".
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Galnoro.Mobile.Core.Converters
{
    /// <summary>
    /// Cuts a string to the length given as the converter parameter.
    /// </summary>
    public class MaxLengthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var text = value as string;
            // A missing parameter converts to 0, which empties every non-empty string. A negative
            // parameter makes Substring throw.
            var maxLength = System.Convert.ToInt32(parameter, CultureInfo.InvariantCulture);

            // A value that is not a string gives null.
            if (text == null || text.Length <= maxLength)
                return text;

            return text.Substring(0, maxLength);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
