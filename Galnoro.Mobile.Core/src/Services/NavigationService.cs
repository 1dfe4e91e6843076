namespace Galnoro.Mobile.Core.Services
{
    using Galnoro.Mobile.Core.Constants;
    using Galnoro.Mobile.Core.Infraestructure;
    using Galnoro.Mobile.Core.ViewModels;
    using Galnoro.Mobile.Core.Views;
    using System;
    using System.Net.Http;
    using System.Threading.Tasks;
    using Xamarin.Forms;

    /// <summary>
    /// Navigation service.
    /// </summary>
    public class NavigationService : INavigationService
    {
        private readonly IWorkContext workContext;

        public NavigationService(IWorkContext workContext)
        {
            this.workContext = workContext;
        }

        protected Application CurrentApplication => Application.Current;

        public async Task ClearBackStack()
            => await CurrentApplication.MainPage.Navigation.PopToRootAsync();

        public async Task InitializeAsync()
        {
            // Subscribers are added before the first navigation so an unauthorised response raised
            // while that screen initialises is still handled.
            this.AddSubscribers();
            if (this.workContext.IsAuthenticated)
            {
                // Navigation mode is irrelevant here because MainView and LoginView always replace
                // the application root.
                await NavigateToAsync<MainView>(false);
            }
            else
            {
                await NavigateToAsync<LoginView>(false);
            }
        }

        public Task NavigateBackAsync()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Navigates to async.
        /// </summary>
        /// <param name="navigateOnRoot">If set to <c>true</c> navigate on root.</param>
        /// <typeparam name="TView">The 1st type parameter.</typeparam>
        public async Task NavigateToAsync<TView>(bool navigateOnRoot = false)
                    where TView : Page =>
            await InternalNavigateToAsync<TView>(null, navigateOnRoot);

        /// <summary>
        /// Navigates to async.
        /// </summary>
        /// <param name="parameter">Parameter.</param>
        /// <param name="navigateOnRoot">If set to <c>true</c> navigate on root.</param>
        /// <typeparam name="TView">The 1st type parameter.</typeparam>
        public async Task NavigateToAsync<TView>(object parameter, bool navigateOnRoot = false)
            where TView : Page =>
            await InternalNavigateToAsync<TView>(parameter, navigateOnRoot);

        /// <summary>
        /// Navigates to async.
        /// </summary>
        /// <param name="viewType">View type.</param>
        /// <param name="navigateOnRoot">If set to <c>true</c> navigate on root.</param>
        public async Task NavigateToAsync(Type viewType, bool navigateOnRoot = false)
        {
            await NavigateToAsync(viewType, null, navigateOnRoot);
        }

        /// <summary>
        /// Navigates to async.
        /// </summary>
        /// <param name="viewType">View type.</param>
        /// <param name="parameter">Parameter.</param>
        /// <param name="navigateOnRoot">If set to <c>true</c> navigate on root.</param>
        public async Task NavigateToAsync(Type viewType, object parameter, bool navigateOnRoot = false)
        {
            // The parameter goes to the view model's InitializeAsync, not to the page constructor.
            var page = CreatePage(viewType, null);
            await InternalNavigateToAsync(page, parameter, navigateOnRoot);
        }

        /// <summary>
        /// Navigates to modal async.
        /// </summary>
        /// <typeparam name="TView">The 1st type parameter.</typeparam>
        public async Task NavigateToModalAsync<TView>(object parameter)
                    where TView : Page
        {
            var page = CreatePage(typeof(TView), null);
            await CurrentApplication.MainPage.Navigation.PushModalAsync(page);

            // Unlike pushed pages, a modal page without a BaseViewModel is shown without
            // initialisation rather than failing.
            if (page.BindingContext != null && page.BindingContext is BaseViewModel)
            {
                await (page.BindingContext as BaseViewModel).InitializeAsync(parameter);
            }
        }

        public async Task PopToRootAsync()
            => await CurrentApplication.MainPage.Navigation.PopToRootAsync();

        /// <summary>
        /// Removes the last from back stack async.
        /// </summary>
        public async Task RemoveLastFromBackStackAsync()
        {
            await CurrentApplication.MainPage.Navigation.PopAsync();
        }

        /// <summary>
        /// Removes the modal async.
        /// </summary>
        public async Task RemoveModalAsync()
        {
            await CurrentApplication.MainPage.Navigation.PopModalAsync();
        }

        /// <summary>
        /// Removes the modals to root async.
        /// </summary>
        /// <returns>The modals to root async.</returns>
        public async Task RemoveModalsToRootAsync()
        {
            // ModalStack is read again after each pop, so the loop ends once no modal remains;
            // with none open it does nothing.
            while (CurrentApplication.MainPage.Navigation.ModalStack.Count > 0)
            {
                await RemoveModalAsync();
            }
        }

        /// <summary>
        /// Creates the page.
        /// </summary>
        /// <returns>The page.</returns>
        /// <param name="viewType">View type.</param>
        /// <param name="parameter">Parameter.</param>
        protected Page CreatePage(Type viewType, object parameter)
        {
            // The parameter is not used here; view types need a public parameterless constructor
            // or this throws, and a non-Page type yields null.
            return Activator.CreateInstance(viewType) as Page;
        }

        private void AddSubscribers()
        {
            // Unsubscribing first keeps repeated InitializeAsync calls from registering the
            // handler twice, which would navigate to the sign-in screen once per registration.
            MessagingCenter.Unsubscribe<GenericRepository, HttpResponseMessage>(this, MessagingConstants.RequestUnauthorized);
            MessagingCenter.Subscribe<GenericRepository, HttpResponseMessage>(this, MessagingConstants.RequestUnauthorized, async (GenericRepository repository, HttpResponseMessage response) =>
            {
                // The user is cleared before navigating so the sign-in screen never sees a
                // signed-in context.
                this.workContext.UnsetCurrentUser();
                await this.NavigateToAsync<LoginView>(false);
                // The handler removes itself, so only the first unauthorised response triggers
                // sign-out; later ones are ignored until InitializeAsync subscribes again.
                MessagingCenter.Unsubscribe<GenericRepository>(this, MessagingConstants.RequestUnauthorized);
            });
        }

        /// <summary>
        /// Internals the navigate to async.
        /// </summary>
        /// <returns>The navigate to async.</returns>
        /// <param name="parameter">Parameter.</param>
        /// <param name="navigateOnRoot">If set to <c>true</c> navigate on root.</param>
        /// <typeparam name="TView">The 1st type parameter.</typeparam>
        private async Task InternalNavigateToAsync<TView>(object parameter, bool navigateOnRoot = false)
                    where TView : Page
        {
            var page = CreatePage(typeof(TView), null);
            await InternalNavigateToAsync(page, parameter, navigateOnRoot);
        }

        private async Task InternalNavigateToAsync(Page page, object parameter, bool navigateOnRoot)
        {
            // These three views replace the whole application root instead of being pushed, so any
            // back stack and open detail are discarded.
            if (page is MainView || page is LoginView || page is BrowserView)
            {
                CurrentApplication.MainPage = page;
            }
            else
            {
                // Leaving the sign-in screen: the requested page is wrapped in a navigation page
                // and set as the detail of a fresh MainView, so it becomes the root of a new
                // stack.
                if (CurrentApplication.MainPage is LoginView)
                {
                    var navigationPage = new GalnoroNavigationPage(page);
                    CurrentApplication.MainPage = new MainView();
                    (CurrentApplication.MainPage as MainView).Detail = navigationPage;
                }
                else if (CurrentApplication.MainPage is MainView)
                {
                    var mainPage = CurrentApplication.MainPage as MainView;
                    if (!navigateOnRoot)
                    {
                        if (mainPage.Detail is GalnoroNavigationPage currentNav)
                        {
                            // Pushing is skipped when the top page already has the same type, so
                            // repeated taps do not stack duplicates; the new instance is still
                            // initialised below even though it is never shown.
                            if (currentNav.CurrentPage.GetType() != page.GetType())
                            {
                                await currentNav.PushAsync(page);
                            }
                        }
                        else
                        {
                            var navigationPage = new GalnoroNavigationPage(page);
                            mainPage.Detail = navigationPage;
                        }
                    }
                    else
                    {
                        // Navigating on root discards the current detail stack by replacing it
                        // with a new navigation page holding only this page.
                        var navigationPage = new GalnoroNavigationPage(page);
                        mainPage.Detail = navigationPage;
                    }
                    // Closes the flyout menu after any navigation inside MainView.
                    mainPage.IsPresented = false;
                }
            }

            // Every page reaching here must have a BaseViewModel binding context; a null or other
            // type makes this line throw a NullReferenceException after the page is already shown.
            // The view model is initialised after the page is displayed, so its first bindings
            // show unset values.
            await (page.BindingContext as BaseViewModel).InitializeAsync(parameter);
        }
    }
}
