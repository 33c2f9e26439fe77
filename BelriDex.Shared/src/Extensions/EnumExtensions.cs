using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace BelriDex.Shared.Extensions;

/// <summary>
/// Display helpers for enum values.
/// </summary>
public static class EnumExtensions
{
    /// <summary>
    /// The [Display(Name)] label of the value; aliases share one value, so the label of any
    /// member with that value is used, else the first declared member name, else the number.
    /// </summary>
    public static string GetDisplayName(this Enum value)
    {
        FieldInfo? first = null;
        foreach (var field in value.GetType().GetFields(BindingFlags.Public | BindingFlags.Static))
        {
            if (!Equals(field.GetValue(null), value))
                continue;
            var name = field.GetCustomAttribute<DisplayAttribute>()?.GetName();
            if (name != null)
                return name;
            first ??= field;
        }
        return first?.Name ?? value.ToString();
    }
}
