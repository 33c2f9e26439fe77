/*
 * Shows one instructor's non-pause events for a chosen date range, with summary totals. A date
 * change stores the new range in _start and _end, then RefreshData reloads tenant settings and the
 * instructor's events for that range. It keeps only non-pause events sorted by start and derives
 * shift, pay and lesson figures from them.
 */
using BelriDex.Client.Services;
using BelriDex.Shared.Models;
using BelriDex.Shared.Models.Event;
using BelriDex.Shared.Models.Settings;
using Microsoft.AspNetCore.Components;

namespace BelriDex.Client.Pages.Instructors;

[Route("/instructor/{Id:int}/events")]
public partial class InstructorEvents
{
    [Parameter]
    public int Id { get; set; }
    [Inject] private IEventService EventService { get; set; }
    [Inject] private IAppDataService AppDataService { get; set; }
    private bool _loading;
    private List<EventModel> _events = new();
    private int _shiftCount;
    private decimal _totalPay;
    private int _lessonCount;
    private DateTime _start;
    private DateTime _end;
    private TenantSettingModel _tenantSettings = new();
    

    private async Task RefreshData()
    {
        _loading = true;
        _tenantSettings = await AppDataService.GetTenantSettingAsync();
        var events = await EventService.GetInstructorEventsAsync(_start, _end, Id);
        _events = events.Where(x => !x.IsPause).OrderBy(x => x.Start).ToList();
        // A shift is a distinct calendar day with at least one visible event: three visible events
        // on Monday and one on Tuesday give 2 shifts.
        _shiftCount = _events
            .Where(x => !x.HideFromCalendar)
            .GroupBy(x => x.Start.Date)
            .Count();
        // Pay sums every non-pause event, including those hidden from the calendar that the shift
        // and lesson counts skip.
        _totalPay = _events.Sum(x => x.Pay);
        _lessonCount = _events.Where(x => !x.HideFromCalendar).Count();
        _loading = false;
        // Asks the component to render again with the new list and totals.
        StateHasChanged();
    }

    private async Task OnDatesChanged((DateTime start, DateTime end) dates)
    {
        // The range must be stored before RefreshData, which reads _start and _end.
        _start = dates.start;
        _end = dates.end;
        await RefreshData();
    }
}
