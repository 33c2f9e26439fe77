/*
 * Carries one instructor's count of free slots on a given date.
 */
namespace BelriDex.Shared.Models
{
    public class FreeBusyModel
    {
        public int InstructorId { get; set; }
        public DateTime Date { get; set; }
        public int FreeSlotCount { get; set; }
    }
}
