/*
 * Binds a course event to a form as one shared date plus separate start and end time strings,
 * rebuilding Start or End on every edit and reporting the model through OnChangedCallback.
 */
using BelriDex.Shared.Models.Course;

using System;
using System.Globalization;

namespace BelriDex.Client.Pages.Course.Components
{
    public class CourseEventModelForm : CourseEventModel
    {
        /// <summary>
        /// Must be set before any setter runs, since the setters invoke it directly.
        /// </summary>
        public Action<CourseEventModel> OnChangedCallback { get; set; }

        public string StartTime
        {
            get => Start.ToString(@"HH\:mm");  // YES It's case sensitive
            set
            {
                SetStart(Date, value);
            }
        }
        public string EndTime
        {
            get => End.ToString(@"HH\:mm");  // YES It's case sensitive
            set
            {
                SetEnd(Date, value);
            }
        }

        public DateTime Date
        {
            get => Start.Date;
            set
            {
                // Each time is rebuilt from its current string, so times survive a date change;
                // the callback fires twice.
                SetStart(value, StartTime);
                SetEnd(value, EndTime);
            }
        }

        private void SetStart(DateTime date, string value) {
            // Unparseable text falls back to midnight; "9:05" gives the date plus 9 hours 5
            // minutes.
            Start = TimeSpan.TryParseExact(value, @"h\:mm", CultureInfo.InvariantCulture, out var v) ? date.Add(v) : date;
            OnChangedCallback.Invoke(this);
        }
        private void SetEnd(DateTime date, string value) {
            End = TimeSpan.TryParseExact(value, @"h\:mm", CultureInfo.InvariantCulture, out var v) ? date.Add(v) : date;
            OnChangedCallback.Invoke(this);
        }

    }
}
