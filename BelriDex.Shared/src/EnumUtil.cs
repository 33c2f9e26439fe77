/*
 * Lists each declared value of enum type T; a non-enum T throws ArgumentException.
 */
namespace BelriDex.Shared
{
    public static class EnumUtil
    {
        public static IEnumerable<T> GetValues<T>()
        {
            return Enum.GetValues(typeof(T)).Cast<T>();
        }
    }
}
