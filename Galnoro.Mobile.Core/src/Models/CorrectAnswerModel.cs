namespace Galnoro.Mobile.Core.Models
{
    /// <summary>
    /// The right option of the trivia, with an explanation.
    /// </summary>
    public class CorrectAnswerModel
    {
        /// <summary>
        /// Id of the right TriviaOptionModel.
        /// </summary>
        public int Id { get; set; }

        public string Text { get; set; }

        public string Description { get; set; }
    }
}
