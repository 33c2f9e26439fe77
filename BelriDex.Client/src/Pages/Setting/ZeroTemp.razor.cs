/*
 * Loads the current season at start; CalculateAsync then asks the data service to create ZeroTemp
 * events over that season's dates and shows their count.
 */
using BelriDex.Client.Services;
using BelriDex.Shared.Models.Settings;
using Microsoft.AspNetCore.Components;

namespace BelriDex.Client.Pages.Setting;

[Route("/settings/zerotemp")]
public partial class ZeroTemp
{
    [Inject]
    private IAppDataService _appDataService { get; set; }

    private bool _loading;
    private SeasonModel _selectedSeason;
    private string _result;

    private async Task CalculateAsync()
    {
        var events = await _appDataService.CreateZeroTempEventsAsync(_selectedSeason.Start, _selectedSeason.End);
        // A null result leaves _result null rather than showing zero.
        _result = events?.Count.ToString();
    }

    protected override async Task OnInitializedAsync()
    {
        _loading = true;
        _selectedSeason = await _appDataService.GetCurrentSeasonAsync();
        _loading = false;
    }
}
