/*
 * Lists patch operations; the lowercase member names read the same as JSON Patch operation names.
 */
namespace Galnoro.Mobile.Core.Models
{
    public enum JsonOption
    {
        add,
        replace,
        remove
    }
}
