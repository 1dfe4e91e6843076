namespace Galnoro.Mobile.Core.ViewModels
{
    /// <summary>
    /// One tab of the group detail's tab bar. Style is the key of the caption's style in App.xaml.
    /// </summary>
    public class DetailTabViewModel : BaseViewModel
    {
        private string style;

        public DetailTabType Type { get; set; }

        public string Name { get; set; }

        public string Icon { get; set; }

        public string Style
        {
            get => style;
            set => SetValue(ref style, value);
        }
    }
}
