/*
 * Two-value mode for edit forms. Create is the first member and so the default value, 0.
 */
namespace BelriDex.Client.Shared;

public enum EditMode
{
    Create,
    Update,
}
