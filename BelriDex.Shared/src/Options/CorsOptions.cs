/*
 * Holds the allowed CORS origins as a string array.
 */
namespace BelriDex.Shared.Options
{
    public class CorsOptions
    {
        public string[] AllowedOrigins { get; set; }
    }

}
