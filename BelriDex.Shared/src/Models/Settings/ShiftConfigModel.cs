/*
 * CreateShiftConfigRequest holds name, work start and end and an active flag; ShiftConfigModel
 * adds only the Id.
 */
namespace BelriDex.Shared.Models.Settings;

public class ShiftConfigModel : CreateShiftConfigRequest
{
    public int Id { get; set; }
}

public class CreateShiftConfigRequest
{
    public string Name { get; set; }
    public int WorkStart { get; set; }
    public int WorkEnd { get; set; }
    public bool Active { get; set; }
}
