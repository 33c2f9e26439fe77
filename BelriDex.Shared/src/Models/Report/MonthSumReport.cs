/*
 * Collects lesson and course DisciplineReport rows for one date; each row carries counts, a euro
 * amount and a type string. Both lists are null until assigned.
 */
using System;
using System.Collections.Generic;

namespace BelriDex.Shared.Models.Report;

public class MonthSumReport
{
    public List<DisciplineReport> Lessons { get; set; }
    public List<DisciplineReport> Courses { get; set; }
    public DateTime Date { get; set; }
}

public class DisciplineReport
{
    public int LessonCount { get; set; }
    public int ParticipantCount { get; set; }
    public int Adults { get; set; }
    public int Children { get; set; }
    public decimal Euros { get; set; }
    public string Type { get; set; }
}
