/*
 * ViewCell subclass with no added members, distinct only by type.
 */
namespace Galnoro.Mobile.Core.Controls
{
    public class ViewCellWithColor : Xamarin.Forms.ViewCell
    {
    }
}
