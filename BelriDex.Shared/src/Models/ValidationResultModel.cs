/*
 * Pairs a fixed top-level message with a settable list of field errors; Errors starts as null.
 */
namespace BelriDex.Shared.Models
{
    public class ValidationResultModel
    {
        public string Message { get; }
        public List<ValidationError> Errors { get; set; }

        public ValidationResultModel(string message)
        {
            Message = message;
        }
    }
}
