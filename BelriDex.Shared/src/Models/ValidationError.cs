/*
 * Immutable field and message error pair. An empty field name becomes null, so Newtonsoft.Json
 * leaves Field out of the serialized output.
 */
using Newtonsoft.Json;

namespace BelriDex.Shared.Models
{
    public class ValidationError
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string? Field { get; }

        public string Message { get; }

        public ValidationError(string field, string message)
        {
            Field = field != string.Empty ? field : null;
            Message = message;
        }
    }
}
