/*
 * Abstract base for timed items: Validate reports an error when Start falls after End, and
 * AdjustTimeZone shifts UTC times to Helsinki time.
 */
using System.ComponentModel.DataAnnotations;

namespace BelriDex.Shared.Models
{
    public abstract class CalendarEvent : IValidatableObject
    {
        [Required]
        public DateTime Start { get; set; }
        [Required]
        public DateTime End { get; set; }

        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            var results = new List<ValidationResult>();

            // Equal times pass, so zero-length events are valid.
            if (Start > End)
            {
                results.Add(new ValidationResult("Start cannot be after End"));
            }

            return results;
        }

        public void AdjustTimeZone()
        {
            TimeZoneInfo timeZoneInfo;
            // The IANA id is tried first and the Windows id is the fallback; if neither exists,
            // the exception escapes.
            try
            {
                 //Set the time zone information to (GMT+02:00) Eastern Europe, Helsinki, Riga, Sofia, Tallinn, Vilnius
                timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Europe/Helsinki");
            }
            catch (TimeZoneNotFoundException)
            {
                timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("FLE Standard Time");
            }

            // Only Utc-kind values are converted; Local and Unspecified times are left unchanged.
            if (Start.Kind == DateTimeKind.Utc)
                Start = TimeZoneInfo.ConvertTime(Start, timeZoneInfo);
            if (End.Kind == DateTimeKind.Utc)
                End = TimeZoneInfo.ConvertTime(End, timeZoneInfo);
            
        }
    }
}
