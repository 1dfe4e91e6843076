/*
 * A body holding only an integer Id, such as that of an inserted record.
 */
namespace Galnoro.Mobile.Core.Models
{
    public class InsertedModel
    {
        public int Id { get; set; }
    }
}
