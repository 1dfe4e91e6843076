using System;

namespace Galnoro.Mobile.Core.Models
{
    /// <summary>
    /// Whether a trivia is running, without its question; also cached in the settings.
    /// </summary>
    public class ActiveTriviaCheckModel
    {
        /// <summary>
        /// UTC end of the trivia.
        /// </summary>
        public DateTime ClosingDate { get; set; }

        /// <summary>
        /// Seconds the user has to answer once started.
        /// </summary>
        public int TimeToAnswer { get; set; }

        /// <summary>
        /// The user already opened this trivia, so the banner stays hidden.
        /// </summary>
        public bool AlreadySeen { get; set; }
    }
}
