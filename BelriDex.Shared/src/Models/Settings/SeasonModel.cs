/*
 * Season date range whose IsCurrent is true when today's date lies between Start and End, both
 * inclusive.
 */
using System;

namespace BelriDex.Shared.Models.Settings;

public class SeasonModel
{
    public int Id { get; set; }
    public string? Name { get; set; }
    public DateTime Start { get; set; }
    public DateTime End { get; set; }
    public bool IsCurrent => Start <= DateTime.Today && DateTime.Today <= End;
}
