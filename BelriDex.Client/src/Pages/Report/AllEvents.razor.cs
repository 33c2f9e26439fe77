/*
 * Backs an event report page that keeps a list of events for a chosen date range and reloads it
 * from the event service whenever the range changes or after any add, edit or delete. Grid adds
 * and edits both upsert the saved row and then refetch, with _loading set around each save or
 * delete. Deletes go through a confirmation modal and rely on _selectedModel being set before
 * ConfirmDeleteAsync runs.
 */
using BelriDex.Client.Services;
using BelriDex.Shared.Models.Event;
using Microsoft.AspNetCore.Components;

namespace BelriDex.Client.Pages.Report;

public partial class AllEvents : ComponentBase
{
    [Inject]
    private IEventService EventService { get; set; } = default!;

    [Inject]
    private IAppDataService AppDataService { get; set; } = default!;

    private bool _loading;

    private EventModel? _selectedModel { get; set; }

    private List<EventModel>? _models { get; set; }

    private Blazorise.Modal? _confirmModalRef;

    /// <summary>
    /// Both bounds hold DateTime.MinValue until OnDatesChanged first sets them.
    /// </summary>
    DateTime _start;

    DateTime _end;

    private async Task EventEdited(Blazorise.DataGrid.SavedRowItem<EventModel, Dictionary<string, object>> savedRowItem)
    {
        _loading = true;
        await EventService.UpsertEventAsync(savedRowItem.NewItem);
        await RefreshDataAsync();
        _loading = false;
    }

    private async Task EventAdded(Blazorise.DataGrid.SavedRowItem<EventModel, Dictionary<string, object>> savedRowItem)
    {
        _loading = true;
        await EventService.UpsertEventAsync(savedRowItem.NewItem);
        await RefreshDataAsync();
        _loading = false;
    }

    private async Task RefreshDataAsync()
    {
        // Replaces the whole list instead of patching it, so the grid shows what the service
        // returns after each change.
        _models = (await EventService.GetEventsAsync(_start, _end, true)).ToList();
    }

    private void ShowConfirm()
    {
        _confirmModalRef.Show();
    }

    private async Task ConfirmDeleteAsync()
    {
        _loading = true;
        // The modal is hidden before the delete and reload are awaited.
        await _confirmModalRef.Hide();
        await EventService.DeleteEvent(_selectedModel!.Id);
        await RefreshDataAsync();
        _loading = false;
    }

    private EventModel CreateNewItem()
    {
        return new EventModel();
    }

    private void CancelDelete()
    {
        _confirmModalRef?.Hide();
    }
    
    private async Task OnDatesChanged((DateTime start, DateTime end) dates)
    {
        // Both fields are stored before refreshing because RefreshDataAsync reads them, not the
        // tuple.
        _start = dates.start;
        _end = dates.end;
        await RefreshDataAsync();
    }

}
