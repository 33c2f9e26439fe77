/*
 * Wraps a single API key string.
 */
namespace BelriDex.Shared.Models.User
{
    public class ApiKeyModel
    {
        public string Key { get; set; }
    }
}
