/*
 * Options object carrying SendGrid credentials plus portal and identity server URLs, bound through
 * IOptions.
 */
namespace BelriDex.Shared.Options
{
    public class EmailOptions
    {
        public string SendGridUserName { get; set; }
        public string SendGridPassword { get; set; }
        public string PortalRedirectUrl { get; set; }
        public string IdentityServerUrl { get; set; }
    }
}
