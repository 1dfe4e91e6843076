namespace Galnoro.Mobile.Core.Models
{
    /// <summary>
    /// An image kept by the server, such as a team's or a league's logo.
    /// </summary>
    public class FileModel
    {
        /// <summary>
        /// Used as the image source.
        /// </summary>
        public string FileName { get; set; }
    }
}
