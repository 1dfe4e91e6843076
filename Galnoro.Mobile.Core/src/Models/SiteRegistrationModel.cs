/*
 * A site address and whether it is the default one.
 */
namespace Galnoro.Mobile.Core.Models
{
    public class SiteRegistrationModel
    {
        public string Url { get; set; }

        public bool IsDefault { get; set; }
    }
}
