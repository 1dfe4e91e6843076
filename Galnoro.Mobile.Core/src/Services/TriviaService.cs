/*
 * Talks to the trivia endpoints. Three reads target the currently active trivia under
 * trivias/active, and one post submits an answer to a trivia chosen by id.
 */
using Galnoro.Mobile.Core.Infraestructure;
using Galnoro.Mobile.Core.Models;
using System.Threading.Tasks;

namespace Galnoro.Mobile.Core.Services
{
    public class TriviaService : ITriviaService
    {
        readonly IRepository repository;
        private string BaseApiUrl { get => $"{Galnoro.Mobile.Core.Constants.ApiConstants.BaseApiUrl}trivias/"; }

        public TriviaService(IRepository repository)
        {
            this.repository = repository;
        }

        public async Task<ActiveTriviaCheckModel> CheckActiveTrivia()
        {
            return await repository.GetAsync<ActiveTriviaCheckModel>(BaseApiUrl + "active/check");
        }

        public async Task<ActiveTriviaModel> GetActiveTrivia()
        {
            return await repository.GetAsync<ActiveTriviaModel>(BaseApiUrl + "active");
        }

        public async Task<CorrectAnswerModel> GetCorrectAnswerTrivia()
        {
            return await repository.GetAsync<CorrectAnswerModel>(BaseApiUrl + "active/correctAnswer");
        }

        /// <summary>
        /// The id goes into the path, so trivia 7 posts to trivias/7/answer. The response is typed
        /// as object and discarded, so the caller sees only completion or an exception.
        /// </summary>
        public async Task AnswerTrivia(int triviaId, AnswerTriviaModel model)
        {
            await repository.PostAsync<object, AnswerTriviaModel>(BaseApiUrl + triviaId.ToString() + "/answer", model);
        }
    }
}
