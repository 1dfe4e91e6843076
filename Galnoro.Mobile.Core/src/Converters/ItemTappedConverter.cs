/*
 * Pulls the tapped item out of ItemTappedEventArgs, e.g. as the EventArgsConverter of
 * EventToCommandBehavior.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Galnoro.Mobile.Core.Converters
{
    /// <summary>
    /// Turns ItemTappedEventArgs into the tapped item.
    /// </summary>
    public class ItemTappedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any other value, including null, gives null instead of throwing.
            return (value as ItemTappedEventArgs)?.Item;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
