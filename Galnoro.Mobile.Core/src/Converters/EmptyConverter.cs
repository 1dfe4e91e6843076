using System;
using System.Globalization;
using Xamarin.Forms;

namespace Galnoro.Mobile.Core.Converters
{
    /// <summary>
    /// Drops the value: always returns null. Used as an EventArgsConverter when the command
    /// needs no parameter.
    /// </summary>
    public class EmptyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
