/*
 * The question of a trivia with the options a user can choose among.
 */
using System.Collections.Generic;

namespace Galnoro.Mobile.Core.Models
{
    public class ActiveTriviaModel
    {
        public int Id { get; set; }

        public string Question { get; set; }

        public IList<TriviaOptionModel> Options { get; set; }
    }
}
