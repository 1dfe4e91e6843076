/*
 * Moves between Xamarin.Forms pages by page type, with an optional parameter and a flag to
 * navigate from the root. It also pushes modals, pops to the root, and clears or trims the back
 * stack and the modal stack.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Galnoro.Mobile.Core.Services
{
    public interface INavigationService
    {
        Task InitializeAsync();
        /// <summary>
        /// The generic overloads constrain TView to Page at compile time; the Type overloads take
        /// the page type at run time without that check.
        /// </summary>
        Task NavigateToAsync<TView>(bool navigateOnRoot = false) where TView : Page;
        Task NavigateToAsync<TView>(object parameter, bool navigateOnRoot = false) where TView : Page;
        Task NavigateToAsync(Type viewType, bool navigateOnRoot = false);
        Task NavigateToModalAsync<TView>(object parameter) where TView : Page;
        Task ClearBackStack();
        Task NavigateToAsync(Type viewType, object parameter, bool navigateOnRoot = false);
        Task NavigateBackAsync();
        Task RemoveLastFromBackStackAsync();
        Task RemoveModalAsync();
        Task RemoveModalsToRootAsync();
        Task PopToRootAsync();
    }
}
