/*
 * One answer option of a trivia question: its id and text.
 */
namespace Galnoro.Mobile.Core.Models
{
    public class TriviaOptionModel
    {
        public int Id { get; set; }

        public string Text { get; set; }
    }
}
