/*
 * Declares an empty Global class holding no members or state.
 */
namespace BelriDex.Shared
{
    public class Global
    {
    }
}
