/*
 * Keeps the view most recently returned by GetCellCore and paints it white whenever a cell reports
 * an IsSelected change.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using System.ComponentModel;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Galnoro.Mobile.Core.Controls.ViewCellWithColor), typeof(Galnoro.Mobile.Droid.Renderer.ViewCellWithColorRenderer))]

namespace Galnoro.Mobile.Droid.Renderer
{
    public class ViewCellWithColorRenderer : ViewCellRenderer
    {
        /// <summary>
        /// Only one view is held, and each GetCellCore call overwrites it, so it need not be the
        /// cell whose property changed.
        /// </summary>
        protected View CurrentCell { get; set; }

        protected override View GetCellCore(Xamarin.Forms.Cell item, View convertView, ViewGroup parent, Context context)
        {
            // The view is stored before it is returned so that OnCellPropertyChanged can reach it
            // later.
            CurrentCell = base.GetCellCore(item, convertView, parent, context);
            return CurrentCell;
        }

        protected override void OnCellPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnCellPropertyChanged(sender, e);
            // Forcing white when selection changes covers the list's selection highlight.
            // CurrentCell is the view most recently built by GetCellCore.
            if (e.PropertyName == "IsSelected")
            {
                CurrentCell.SetBackgroundColor(Color.White);
            }
        }
    }
}
