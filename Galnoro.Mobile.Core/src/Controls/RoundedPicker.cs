/*
 * Picker subclass with no added members, distinct only by type.
 */
using Xamarin.Forms;

namespace Galnoro.Mobile.Core.Controls
{
    public class RoundedPicker : Picker
    {
    }
}
