using Xamarin.Forms;

namespace Galnoro.Mobile.Core.Controls
{
    /// <summary>
    /// This class performs no login itself; it only carries the requested permissions and the
    /// result commands as bindable properties.
    /// </summary>
    public class FacebookLoginButton : Button
    {
        /// <summary>
        /// This default array instance is shared by every button, so change permissions by
        /// assigning a new array, not by editing elements.
        /// </summary>
        public static readonly BindableProperty PermissionsProperty = BindableProperty.Create(nameof(Permissions), typeof(string[]), typeof(FacebookLoginButton), new string[] { "public_profile", "email" });
        /// <summary>
        /// Success and error pass a string to the command; all three commands stay null until
        /// bound.
        /// </summary>
        public static readonly BindableProperty OnSuccessProperty = BindableProperty.Create(nameof(OnSuccess), typeof(Command<string>), typeof(FacebookLoginButton), default(Command<string>));
        public static readonly BindableProperty OnErrorProperty = BindableProperty.Create(nameof(OnError), typeof(Command<string>), typeof(FacebookLoginButton), default(Command<string>));
        public static readonly BindableProperty OnCancelProperty = BindableProperty.Create(nameof(OnCancel), typeof(Command), typeof(FacebookLoginButton), default(Command));

        /// <summary>
        ///  The permissions requested when the user logs in
        /// </summary>
        public string[] Permissions
        {
            get { return (string[])GetValue(PermissionsProperty); }
            set { SetValue(PermissionsProperty, value); }
        }
        /// <summary>
        ///  The command that will be triggered when the user login was successful
        /// </summary>
        public Command<string> OnSuccess
        {
            get { return (Command<string>)GetValue(OnSuccessProperty); }
            set { SetValue(OnSuccessProperty, value); }
        }
        /// <summary>
        ///  The command that will be triggered when the user login failed
        /// </summary>
        public Command<string> OnError
        {
            get { return (Command<string>)GetValue(OnErrorProperty); }
            set { SetValue(OnErrorProperty, value); }
        }
        /// <summary>
        ///  The command that will be triggered when the user cancel the login
        /// </summary>
        public Command OnCancel
        {
            get { return (Command)GetValue(OnCancelProperty); }
            set { SetValue(OnCancelProperty, value); }
        }
    }
}
