namespace Galnoro.Mobile.Core.Models
{
    /// <summary>
    /// One JSON Patch operation (op, path, value).
    /// </summary>
    public class JsonPatchProperty
    {
        public JsonOption Op { get; set; }

        public string Path { get; set; }

        public object Value { get; set; }
    }
}
