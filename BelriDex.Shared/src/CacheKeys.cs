/*
 * Builds per-tenant cache key strings, e.g. tenant 7 gives "instructors-7".
 */
namespace BelriDex.Shared
{
    public class CacheKeys
    {
        public static string Instructors(int tenantId) { return $"instructors-{tenantId}"; }
    }
}
