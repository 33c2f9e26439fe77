/*
 * Fetches sum reports from the API for a date range, per instructor, per season or per month, plus
 * an SHKY report, each through the base class helper with an English and a Finnish message.
 */
using Blazored.FluentValidation;

using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;

using Sotsera.Blazor.Toaster;

using BelriDex.Shared;
using BelriDex.Shared.ApiClient;
using BelriDex.Shared.Models.Report;

namespace BelriDex.Client.Services;

public class ReportService : BaseService, IReportService
{
	public ReportService(NavigationManager navigationManager,
	IBelriDexApiClient api,
	ILogger<ReportService> logger,
	IToaster toaster,
	IStringLocalizer<Global> localizer)
		: base(navigationManager, api, logger, toaster, localizer)
	{
	}

	public async Task<InstructorSumReport> GetInstructorSumReportAsync(DateTime start, DateTime end, int id)
	{
		// The API takes the id first, so the arguments are reordered from this method's start,
		// end, id order.
		return await TryExecuteApiMethod<InstructorSumReport>(() => Api.GetInstructorSumReportAsync(id, start, end), "Error while fetching InstructorSumReport", "Opetukset -raportin haku ei onnistunut");
	}

	public async Task<ICollection<InstructorSumReport>> GetSeasonSumReportAsync(DateTime start, DateTime end)
	{
		// The season report is a collection of the same InstructorSumReport type as the
		// single-instructor report.
		return await TryExecuteApiMethod<InstructorSumReport>(() => Api.GetSeasonSumReportAsync(start, end), "Error while fetching SeasonSumReport", "Kauden Opetukset -raportin haku ei onnistunut");
	}

	public async Task<ICollection<MonthSumReport>> GetMonthlySumReportAsync(DateTime start, DateTime end)
	{
		return await TryExecuteApiMethod<MonthSumReport>(() => Api.GetMonthlySumReportAsync(start, end), "Error while fetching MonthlySumReport", "Kuukauden Opetukset -raportin haku ei onnistunut");
	}

	public async Task<ShkyReport> GetShkyReport(DateTime start, DateTime end)
	{
		// The name lacks the Async suffix, but the method is asynchronous like the others.
		return await TryExecuteApiMethod<ShkyReport>(() => Api.GetShkyReportAsync(start, end), "Error while fething shky report", "SHKY-raportin haku ei onnistunut");
	}
}
