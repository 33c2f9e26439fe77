namespace BelriDex.Shared
{
    /// <summary>
    /// Month boundary helpers; both return midnight and drop the time of day and Kind.
    /// </summary>
    public static class DateTimeExtensions
    {
        public static DateTime StartOfMonth(this DateTime date)
        {
            // Returns the first day of the month
            return new DateTime(date.Year, date.Month, 1);
        }

        /// <summary>
        /// Midnight of the last day, so times later that day fall after it; e.g. any date in Feb
        /// 2024 gives 2024-02-29 00:00.
        /// </summary>
        public static DateTime EndOfMonth(this DateTime date)
        {
            // Returns the last day of the month
            return new DateTime(date.Year, date.Month, DateTime.DaysInMonth(date.Year, date.Month));
        }
    }
}
