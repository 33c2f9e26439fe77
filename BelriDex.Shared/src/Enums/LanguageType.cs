namespace BelriDex.Shared.Enums;

/// <summary>
/// Teaching language of an event or spoken by an instructor.
/// </summary>
public enum LanguageType
{
    Finnish = 0,
    Swedish = 1,
    English = 2,
    German = 3,
    Estonian = 4,
}
