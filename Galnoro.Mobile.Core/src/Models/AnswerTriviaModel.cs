namespace Galnoro.Mobile.Core.Models
{
    public class AnswerTriviaModel
    {
        /// <summary>
        /// Id of the chosen TriviaOptionModel.
        /// </summary>
        public int SelectedOption { get; set; }
    }
}
