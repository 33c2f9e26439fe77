using System.Security.Cryptography;
using System.Text;

namespace BelriDex.Shared.Extensions;

/// <summary>
/// String helpers.
/// </summary>
public static class StringExtensions
{
    /// <summary>
    /// Base64 text of the SHA-256 hash of the UTF-8 bytes of the input; null or empty gives "".
    /// </summary>
    public static string GetSha256(this string input)
    {
        if (string.IsNullOrEmpty(input))
            return string.Empty;
        return Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(input)));
    }
}
