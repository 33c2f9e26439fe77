/*
 * A ShiftPlanModel is one dated plan for a shift configuration, with capacity, flags, instructors'
 * wishes and confirmed instructor ids. ShiftWishModel ties one instructor to one plan,
 * ShiftWishRequest carries an instructor's plan ids for a season, and UpdateShiftPlansRequest
 * carries a season's plans.
 */
using System;
using System.Collections.Generic;
using BelriDex.Shared.Enums;

namespace BelriDex.Shared.Models.ShiftPlan;

public class ShiftPlanModel: IHasDate
{
    /// <summary>
    /// Both lists start empty rather than null, so a new plan can be filled directly.
    /// </summary>
    public ShiftPlanModel()
    {
        WishedInstructors = new List<InstructorDate>();
        ConfirmedInstructorIds = new List<int>();
    }
    public int Id { get; set; }
    public int ShiftConfigId { get; set; }
    public DateTime Date { get; set; }
    public string? Comment { get; set; }
    public bool Deleted { get; set; }
    public List<InstructorDate> WishedInstructors { get; set; }
    public List<int> ConfirmedInstructorIds { get; set; }
    public bool Checked { get; set; }
    public int Capacity { get; set; }
}

public class InstructorDate
{
    public DateTime Date { get; set; }
    public int InstructorId { get; set; }
}


public class ShiftWishModel
{
    public int InstructorId { get; set; }
    public int ShiftPlanId { get; set; }
}

public class ShiftWishRequest
{
    public int InstructorId { get; set; }
    public int SeasonId { get; set; }
    public List<int>? ShiftPlanIds { get; set; }
}

public class UpdateShiftPlansRequest
{
    public int SeasonId { get; set; }
    public List<ShiftPlanModel> ShiftPlans { get; set; }
}
