namespace Galnoro.Mobile.Core.Models
{
    /// <summary>
    /// An id with a display name. Base of the named models, and used on its own for phases,
    /// picked players and the answer of a group insert.
    /// </summary>
    public class BaseNamedModel
    {
        public int Id { get; set; }

        public string Name { get; set; }
    }
}
