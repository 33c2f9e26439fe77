/*
 * Turns array-valued properties of the signed-in account into one claim per element. After the
 * base factory builds the principal, each additional property whose value is a JSON array has its
 * claim with that key removed and a separate claim added per element. A property such as role =
 * ["admin","staff"] thus yields two role claims, each holding one value.
 */
using System.Security.Claims;
using System.Text.Json;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication.Internal;

namespace BelriDex.Client.Services
{
    public class ArrayClaimsPrincipalFactory<TAccount>
        : AccountClaimsPrincipalFactory<TAccount>
        where TAccount : RemoteUserAccount
    {
        public ArrayClaimsPrincipalFactory(IAccessTokenProviderAccessor accessor)
            : base(accessor)
        {
        }

        public async override ValueTask<ClaimsPrincipal> CreateUserAsync(TAccount account,
            RemoteAuthenticationUserOptions options)
        {
            var principal = await base.CreateUserAsync(account, options);

            // With a null account, the principal comes back exactly as the base built it.
            if (account != null)
            {
                var claimsIdentity = (ClaimsIdentity)principal.Identity;

                foreach (var kvp in account.AdditionalProperties)
                {
                    var name = kvp.Key;
                    var value = kvp.Value;
                    if (value != null &&
                        (value is JsonElement element && element.ValueKind == JsonValueKind.Array))
                    {
                        // This assumes a claim with this key exists; ClaimsIdentity.RemoveClaim
                        // throws InvalidOperationException when it can't remove the claim it is
                        // given, null included.
                        claimsIdentity.RemoveClaim(claimsIdentity.FindFirst(kvp.Key));

                        // x.ToString() gives a string element's value without quotes, and the raw
                        // JSON text for other element kinds.
                        var claims = element.EnumerateArray()
                            .Select(x => new Claim(kvp.Key, x.ToString()));

                        claimsIdentity.AddClaims(claims);
                    }
                }
            }

            return principal;
        }
    }
}
