/*
 * Checks a tenant name against a fixed list by exact, case-sensitive match; null or unknown names
 * return false.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace BelriDex.Shared
{
    public class TenantValidator
    {
        static List<string> _validTenants = new List<string> { "quadenex", "ralmerix", "ixlenor", "demo" };
        public static bool IsValidTenant(string tenant)
        {
            return _validTenants.Contains(tenant);
        }
    }
}
