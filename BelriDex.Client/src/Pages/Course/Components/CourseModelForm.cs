/*
 * Splits the course Start into a date and an "HH:mm" time string for form binding; each setter
 * rebuilds Start from both parts.
 */
using BelriDex.Shared.Models.Course;
using System.Globalization;

namespace BelriDex.Client.Pages.Course.Components
{
    public class CourseModelForm : CourseModel
    {
        public string StartTime
        {
            get => Start.ToString("HH\\:mm");
            set
            {
                SetStart(Date, value);
            }
        }

        public DateTime Date
        {
            get => Start.Date;
            set
            {
                SetStart(value, StartTime);
            }
        }

        private void SetStart(DateTime date, string? value)
        {
            // An unparsable or null time leaves Start at midnight of the date, e.g. "9:30" gives
            // date plus 9h30.
            Start = TimeSpan.TryParseExact(value, "h\\:mm", CultureInfo.InvariantCulture, out var time) ? date.Add(time) : date;
        }
    }
}
