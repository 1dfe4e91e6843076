/*
 * A named team with its short name and logo file.
 */
namespace Galnoro.Mobile.Core.Models
{
    public class TeamModel : BaseNamedModel
    {
        public string ShortName { get; set; }

        public FileModel Logo { get; set; }
    }
}
