using System.Threading.Tasks;

namespace Galnoro.Mobile.Core.Infraestructure.Interfaces
{
    /// <summary>
    /// The HTTP calls a Service makes; GenericRepository does them.
    /// </summary>
    public interface IHttpClient
    {
        Task<TResponse> GetAsync<TResponse>(string uri);

        Task<TResponse> PostAsync<TResponse, TRequest>(string uri, TRequest data);
    }
}
