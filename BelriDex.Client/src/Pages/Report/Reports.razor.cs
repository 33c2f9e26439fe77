/*
 * Blazor page at /reports that loads an instructor lookup and the current season's dates once,
 * then fetches three reports for that date range. OnInitializedAsync sets the range and calls
 * RefreshDataAsync. Later date changes go through OnDatesChanged, which reloads the same reports.
 * _loading is raised around each load, and _initialized blocks date changes until the first load
 * ends.
 */
using BelriDex.Client.Services;
using BelriDex.Shared.Models.Report;
using BelriDex.Shared.Models.User;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BelriDex.Client.Pages.Report;


[Route("/reports")]
public partial class Reports : ComponentBase
{

    // Initialize some variables
    private Dictionary<int, InstructorModel> _instructorDict = new();
    private ICollection<InstructorSumReport> _instructorSumReports = new List<InstructorSumReport>();
    private ICollection<MonthSumReport> _monthlyReports = new List<MonthSumReport>();
    private ShkyReport _shkyReport = new ShkyReport();
    private bool _loading;

    // Get date
    private DateTime _start;
    private DateTime _end;

    [Inject]
    private IReportService ReportService { get; set; } = default!;

    [Inject]
    private IInstructorService InstructorService { get; set; } = default!;

    [Inject]
    private IAppDataService AppDataService { get; set; } = default!;

    protected async override Task OnInitializedAsync()
    {
        // _loading stays true until every await below has finished.
        _loading = true;
        // Load instructor's just once for dictionary
        _instructorDict = await InstructorService.GetInstructorDict();

        // Get current season dates from settings
        var season = await AppDataService.GetCurrentSeasonAsync();
        _start = season.Start;
        _end = season.End;

        // Then load data
        await RefreshDataAsync();

        _loading = false;
        _initialized = true;
    }

    private async Task RefreshDataAsync()
    {
        // The reports are fetched one after another with the same _start and _end, so all three
        // cover one range.
        _instructorSumReports = await ReportService.GetSeasonSumReportAsync(_start, _end);
        _monthlyReports = await ReportService.GetMonthlySumReportAsync(_start, _end);
        _shkyReport = await ReportService.GetShkyReport(_start, _end);
    }

    private bool _initialized = false;
    private async Task OnDatesChanged((DateTime start, DateTime end)dates)
    {
        // Date changes that arrive before initialization finishes are dropped, so they cannot
        // overwrite the season dates or start a second load.
        if(!_initialized)return;
        _loading = true;
        _start = dates.start;
        _end = dates.end;

        await RefreshDataAsync();
        _loading = false;
    }
}
