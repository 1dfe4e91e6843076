using Galnoro.Mobile.Core.Models;
using Xamarin.Forms;

namespace Galnoro.Mobile.Core.Controls
{
    /// <summary>
    /// Unlike the Facebook button, success passes an ExternalLoginResponseModel rather than a
    /// string, and no permissions are requested.
    /// </summary>
    public class GoogleLoginButton : Button
    {
        /// <summary>
        /// All three commands stay null until bound, so whatever invokes them must allow for that.
        /// </summary>
        public static readonly BindableProperty OnSuccessProperty = BindableProperty.Create(nameof(OnSuccess), typeof(Command<ExternalLoginResponseModel>), typeof(GoogleLoginButton), default(Command<ExternalLoginResponseModel>));
        public static readonly BindableProperty OnErrorProperty = BindableProperty.Create(nameof(OnError), typeof(Command<string>), typeof(GoogleLoginButton), default(Command<string>));
        public static readonly BindableProperty OnCancelProperty = BindableProperty.Create(nameof(OnCancel), typeof(Command), typeof(GoogleLoginButton), default(Command));

        /// <summary>
        ///  The command that will be triggered when the user login was successful
        /// </summary>
        public Command<ExternalLoginResponseModel> OnSuccess
        {
            get { return (Command<ExternalLoginResponseModel>)GetValue(OnSuccessProperty); }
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
