/*
 * Edits one event in a Blazorise modal and reports saves and deletes to the parent through
 * OnSaveCallback. OpenModal must run first: it maps the given EventModel into the form and shows
 * the modal, and submit and delete map the form back into an EventModel for the event service. The
 * confirm flag gates the delete step and is cleared on open, hide and delete.
 */
using AutoMapper;
using BelriDex.Client.Services;
using BelriDex.Client.Shared.Components;
using BelriDex.Shared.Models.Event;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;

namespace BelriDex.Client.Pages.Event.Components;

public partial class OtherWorkModal : ComponentBase
{
    private Blazorise.Modal _otherWorkModal = default!;
    private OtherWorkForm _otherWorkForm = new OtherWorkForm();
    private bool _loading;
    private bool _confirming;

    [Inject]
    private IMapper _mapper { get; set; } = default!;
    [Inject]
    private IEventService _eventService { get; set; } = default!;

    [Parameter]
    public EventCallback<EventChangedArgs> OnSaveCallback { get; set; }

    private async Task SubmitAsync()
    {
        _loading = true;

        var model = _mapper.Map<OtherWorkForm, EventModel>(_otherWorkForm);
        // An Id of 0 marks an event not yet stored, so a fresh form with Id 0 reports Add and any
        // other Id reports Update.
        var changeType = model.Id == 0 ? EventChangeType.Add : EventChangeType.Update;

        var saveResult = await _eventService.UpsertEventAsync(model);
        // On a null save result the modal stays open and the parent is not told.
        if (saveResult != null)
        {
            await _otherWorkModal.Hide();
            await OnSaveCallback.InvokeAsync(new EventChangedArgs(saveResult, changeType));
        }

        _loading = false;
    }

    private async Task DeleteAsync()
    {
        _loading = true;

        // Mapped before deletion so the callback still carries the removed event's data.
        var model = _mapper.Map<OtherWorkForm, EventModel>(_otherWorkForm);
        await _eventService.DeleteEvent(_otherWorkForm.Id);

        _confirming = false;
        await _otherWorkModal.Hide();
        await OnSaveCallback.InvokeAsync(new EventChangedArgs(model, EventChangeType.Delete));

        _loading = false;
    }

    private void ShowConfirm()
    {
        _confirming = true;
    }

    public async Task OpenModal(EventModel model)
    {
        // Cleared so a reopened modal never starts on the previous session's delete confirmation.
        _confirming = false;

        _otherWorkForm = _mapper.Map<EventModel, OtherWorkForm>(model);

        await _otherWorkModal.Show();
    }

    private async Task HideModal()
    {
        _confirming = false;
        await _otherWorkModal.Hide();
    }
}
