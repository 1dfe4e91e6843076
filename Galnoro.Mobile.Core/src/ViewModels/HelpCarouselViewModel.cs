/*
 * Runs the first-run help carousel that LoginViewModel opens as a modal. InitializeAsync sizes the
 * image and the side margins from the device's width, and the four slides are fixed. Closing
 * stores HasSeenInitHelp as true, which LoginViewModel checks before opening the carousel again,
 * and then removes the modal.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Galnoro.Mobile.Core.Constants;
using Galnoro.Mobile.Core.Services;
using Xamarin.Forms;

namespace Galnoro.Mobile.Core.ViewModels
{
    /// <summary>
    /// First-run help shown over the sign-in page; closing it stores that it has been seen.
    /// </summary>
    public class HelpCarouselViewModel : BaseViewModel
    {
        #region Attributes

        private readonly ISettingsService settingsService;
        private readonly INavigationService navigationService;
        private readonly IDeviceService deviceService;

        private double imageSize;
        private Thickness carouselMargin;

        #endregion Attributes

        #region Constructors

        public HelpCarouselViewModel(IConnectionService connectionService,
            ISettingsService settingsService,
            INavigationService navigationService,
            IDeviceService deviceService) : base(connectionService)
        {
            this.settingsService = settingsService;
            this.navigationService = navigationService;
            this.deviceService = deviceService;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Fixed content: four slides, each with a title, a description and an image file, in list
        /// order.
        /// </summary>
        public IList<HelpSlide> Slides { get; } = new List<HelpSlide>
        {
            new HelpSlide
            {
                Title = "Crea tu polla",
                Description = "Arma un grupo para todo un torneo o para un solo partido e invita a tus amigos.",
                ImageUrl = "help_group.png"
            },
            new HelpSlide
            {
                Title = "Pon tus marcadores",
                Description = "Ingresa tu marcador para cada partido antes de que empiece.",
                ImageUrl = "help_bids.png"
            },
            new HelpSlide
            {
                Title = "Escoge los premios",
                Description = "Elige al goleador, al campeón y los demás premios del torneo.",
                ImageUrl = "help_rewards.png"
            },
            new HelpSlide
            {
                Title = "Sigue el ranking",
                Description = "Mira tu posición en cada grupo y responde las trivias para sumar puntos.",
                ImageUrl = "help_ranking.png"
            }
        };

        public double ImageSize
        {
            get => imageSize;
            set => SetValue(ref imageSize, value);
        }

        public Thickness CarouselMargin
        {
            get => carouselMargin;
            set => SetValue(ref carouselMargin, value);
        }

        public ICommand OnCloseCommand => new Command(Close);

        #endregion Properties

        #region Methods

        /// <summary>
        /// The image and the side margins follow the display width, which is in pixels.
        /// </summary>
        public override Task InitializeAsync(object parameter)
        {
            var (width, _) = deviceService.GetResolution();
            // Example: a width of 1080 gives an image size of 216 and a margin of 27 on the left
            // and right, with none above or below.
            ImageSize = width / 5;
            // A Thickness built from two values sets the horizontal size and then the vertical
            // size.
            CarouselMargin = new Thickness(width / 40, 0);

            return base.InitializeAsync(parameter);
        }

        private async void Close()
        {
            // Stored as the string form of true. LoginViewModel reads it with GetBoolean, so the
            // help is not shown again once closed.
            settingsService.AddItem(AppSettings.HasSeenInitHelp, true.ToString());
            // Removes the modal pushed by LoginViewModel, returning to the sign-in page.
            await navigationService.RemoveModalAsync();
        }

        #endregion Methods

        /// <summary>
        /// Plain data for one slide; ImageUrl holds an image file name such as help_group.png.
        /// </summary>
        public class HelpSlide
        {
            public string Title { get; set; }

            public string Description { get; set; }

            public string ImageUrl { get; set; }
        }
    }
}
