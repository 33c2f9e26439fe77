/*
 * Declares an empty EmailTemplates class with no members or behaviour.
 */
namespace BelriDex.Shared
{
    public class EmailTemplates
    {
    }
}
