/*
 * Code-behind for a course page component that lists a course's participants and events and acts
 * on them. UpdateParticipantsAsync loads both lists through the course service on first render and
 * again after a delete. _selectedIds holds the checked participant ids, and the delete, select-all
 * and email actions all read it. Attendance toggles change one event's participant list and
 * replace it with the one the server returns. Editing and emailing are handed to child modal
 * components through their references.
 */
using AutoMapper;
using BelriDex.Client.Services;
using BelriDex.Client.Shared.Components;
using BelriDex.Shared.Models.Course;
using Microsoft.AspNetCore.Components;

namespace BelriDex.Client.Pages.Course.Components;

public partial class CourseParticipants
{
    private ICollection<CourseParticipantModel> _participants = new List<CourseParticipantModel>();
    private IList<CourseEventModel> _events = new List<CourseEventModel>();

    /// <summary>
    /// Ids of the checked participants; as a set, an id is never stored twice.
    /// </summary>
    private HashSet<int> _selectedIds = new();

    private ModalWrapper _confirmParticipantDeleteModalRef = null!;

    private bool _loading;
    private CourseParticipantEditor _courseParticipantsEditorRef = null!;

    private SendEmailModal _sendEmailModalRef = null!;

    private CourseParticipantModel _selected = null!;
    
    [Inject] private ICourseService _courseService { get; set; } = null!;

    [Parameter] public int Id { get; set; }

    /// <summary>
    /// Recomputed on each read, so it always reflects the current _participants and _selectedIds.
    /// </summary>
    private List<CourseParticipantModel> SelectedParticipants => _participants
        .Where(p => _selectedIds.Contains(p.Id))
        .ToList();
    
    /// <summary>
    /// True only if every participant has had invoice information sent and at least one is still
    /// unpaid. For example, with two participants who were both invoiced and one unpaid, it is
    /// true. With no participants, All gives true but Any gives false, so it is false.
    /// </summary>
    private bool ShowReminderButton =>
        _participants.All(x => x.InvoiceInformationSent != null)
        && _participants.Any(x => !x.PaymentOk);

    protected override async Task OnInitializedAsync()
    {
        await UpdateParticipantsAsync();
    }

    private async Task DeleteParticipantsAsync()
    {
        _loading = true;
        // SelectedParticipants returns the same objects held in _participants, so the Deleted flag
        // set here is still present when the property is read again for the upsert call.
        SelectedParticipants.ForEach(p => p.Deleted = true);

        await _courseService.UpsertCourseParticipantsAsync(Id, SelectedParticipants, false);

        await UpdateParticipantsAsync();
        await _confirmParticipantDeleteModalRef.CloseAsync();
        _loading = false;
    }

    private async Task OpenEditCourseParticipantModalAsync(CourseParticipantModel model)
    {
        await _courseParticipantsEditorRef.OpenAsync(model, Id);
    }

    private async Task ToggleEventParticipantAttendanceAsync(CourseEventModel courseEventModel, int participantId, bool present)
    {
        // Leaves early when the event already matches the requested state, so no service call is
        // made.
        if (present && courseEventModel.Participants.Contains(participantId) ||
            !present && !courseEventModel.Participants.Contains(participantId))
        {
            return;
        }

        _loading = true;

        if (present)
        {
            courseEventModel.Participants.Add(participantId);
        }
        else
        {
            courseEventModel.Participants.Remove(participantId);
        }

        // The list returned by the server replaces the local one.
        courseEventModel.Participants = (await _courseService.UpdateCourseEventParticipantsAsync(
            courseEventModel.Id, courseEventModel.Participants)).ToList();

        _loading = false;
    }
    
    private async Task UpdateParticipantsAsync()
    {
        _loading = true;
        _participants = await _courseService.GetCourseParticipantsAsync(Id);
        _events = (await _courseService.GetCourseEventsAsync(Id)).ToList();
        _loading = false;
    }

    private async Task OnNewParticipantClick()
    {
        var participant = new CourseParticipantModel
        {
            CourseId = Id,
        };

        await OpenEditCourseParticipantModalAsync(participant);
    }

    private bool IsSelected(int participantId) => _selectedIds.Contains(participantId);

    private void ToggleSelected(int participantId)
    {
        if (!_selectedIds.Contains(participantId))
        {
            _selectedIds.Add(participantId);
        }
        else
        {
            _selectedIds.Remove(participantId);
        }
    }

    private void ToggleAll(object argsValue)
    {
        // A true value first clears the set and then adds the ids of the currently loaded
        // participants, so ids left over from an earlier list are dropped. The cast throws if the
        // value is not a bool.
        if ((bool)argsValue)
        {
            _selectedIds.Clear();
            foreach (var participant in _participants)
            {
                _selectedIds.Add(participant.Id);
            }
        }
        else
        {
            _selectedIds.Clear();
        }
    }

    private async Task OnSendEmailClick()
    {
        // Only selected participants become recipients, in the order they appear in _participants.
        var recipients = _participants
            .Where(x => _selectedIds.Contains(x.Id))
            .Select(p => new EmailRecipient
            {
                CourseParticipantId = p.Id,
                ParentEmail = p.ParentEmail,
                ParentName = p.ParentName
            })
            .ToList();

        await _sendEmailModalRef.OpenAsync(Id, recipients);
    }
}
