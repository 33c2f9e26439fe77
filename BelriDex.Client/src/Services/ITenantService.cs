/*
 * Exposes the current tenant's name and base URL as read-only strings.
 */
namespace BelriDex.Client.Services;

public interface ITenantService
{
    string TenantName { get; }
    string BaseUrl { get; }
}
