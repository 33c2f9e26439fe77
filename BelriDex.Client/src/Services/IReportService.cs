/*
 * Declares summary reports over a start and end date: for one instructor by id, for all
 * instructors, by month, and a ShkyReport.
 */
namespace BelriDex.Client.Services;

using BelriDex.Shared.Models.Report;

public interface IReportService
{
    Task<InstructorSumReport> GetInstructorSumReportAsync(DateTime start, DateTime end, int id);
    Task<ICollection<InstructorSumReport>> GetSeasonSumReportAsync(DateTime start, DateTime end);
    Task<ICollection<MonthSumReport>> GetMonthlySumReportAsync(DateTime start, DateTime end);
    Task<ShkyReport> GetShkyReport(DateTime start, DateTime end);
}
