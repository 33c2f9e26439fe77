namespace BelriDex.Client.Pages.Course.Components;

/// <summary>
/// Unit of the gap between generated course sessions.
/// </summary>
public enum GeneratorPeriodType
{
    Day,
    Week
}
