/*
 * Shift types built on CalendarEvent: ShiftModel stores a required Id, instructor, planned flag
 * (false by default) and shift type; the request types use nullable instructor and planned values,
 * and UpdateShiftRequest adds nothing to CreateShiftRequest.
 */
using BelriDex.Shared.Enums;
using System.ComponentModel.DataAnnotations;

namespace BelriDex.Shared.Models.Shift;

public class ShiftModel : CalendarEvent
{
    [Required]
    public int Id { get; set; }

    public int InstructorId { get; set; }
    public bool IsPlanned { get; set; } = false;
    public ShiftType ShiftType { get; set; }

}

public class GetShiftsRequest : CalendarEvent, IShiftRequest
{
    public int? InstructorId { get; set; }
    public bool? IsPlanned { get; set; }
}

public class CreateShiftRequest : CalendarEvent, IShiftRequest
{
    public int? InstructorId { get; set; }
    public bool? IsPlanned { get; set; }
}

public class UpdateShiftRequest : CreateShiftRequest
{
}
