/*
 * Checks whether a trivia is active, fetches it and its correct answer, and submits an answer by
 * trivia id.
 */
using Galnoro.Mobile.Core.Models;
using System.Threading.Tasks;

namespace Galnoro.Mobile.Core.Services
{
    public interface ITriviaService
    {
        Task<ActiveTriviaCheckModel> CheckActiveTrivia();
        Task<ActiveTriviaModel> GetActiveTrivia();
        Task<CorrectAnswerModel> GetCorrectAnswerTrivia();
        Task AnswerTrivia(int triviaId, AnswerTriviaModel model);
    }
}
