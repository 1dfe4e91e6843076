/*
 * Holds one trivia option with a bindable background color, text color and icon, which
 * AnswerTriviaViewModel rewrites on selection and grading; the icon starts as the unselected radio
 * image.
 */
using Galnoro.Mobile.Core.Models;
using Xamarin.Forms;

namespace Galnoro.Mobile.Core.ViewModels
{
    public class OptionSelectedViewModel : BaseViewModel
    {
        public TriviaOptionModel Option { get; set; }

        private Color backColor;

        public Color BackColor
        {
            get => backColor;
            set => SetValue(ref backColor, value);
        }

        private Color textColor;

        public Color TextColor
        {
            get => textColor;
            set => SetValue(ref textColor, value);
        }

        private string icon = "radio_btn.png";

        public string Icon
        {
            get => icon;
            set => SetValue(ref icon, value);
        }
    }
}
