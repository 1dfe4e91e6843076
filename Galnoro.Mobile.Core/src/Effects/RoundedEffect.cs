using Xamarin.Forms;

namespace Galnoro.Mobile.Core.Effects
{
    /// <summary>
    /// Rounded background with a border; the platform's "Galnoro.RoundedEffect" draws it.
    /// </summary>
    public class RoundedEffect : RoutingEffect
    {
        public RoundedEffect() : base("Galnoro.RoundedEffect")
        {
        }

        public Color BackgroundColor { get; set; }

        public Color BorderColor { get; set; }

        public double Radius { get; set; }
    }
}
