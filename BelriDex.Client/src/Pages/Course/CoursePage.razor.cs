using BelriDex.Client.Pages.Course.Components;
using BelriDex.Client.Services;
using BelriDex.Client.Shared.Components.Modals;
using BelriDex.Shared.Enums;
using BelriDex.Shared.Models.Course;
using BelriDex.Shared.Models.Settings;
using BelriDex.Shared.Models.User;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;

namespace BelriDex.Client.Pages.Course;

/// <summary>
/// One course: its own fields (saved or deleted by administrators), its sessions with their
/// instructors, its extras and its participants.
/// </summary>
[Authorize]
[Route("/course/{Id:int}")]
public partial class CoursePage
{
    /// <summary>
    /// The course's id from the route.
    /// </summary>
    [Parameter]
    public int Id { get; set; }

    [Inject] private ICourseService CourseService { get; set; } = null!;
    [Inject] private IAppDataService AppDataService { get; set; } = null!;
    [Inject] private IInstructorService InstructorService { get; set; } = null!;
    [Inject] private IShiftService ShiftService { get; set; } = null!;
    [Inject] private NavigationManager NavigationManager { get; set; } = null!;
    [CascadingParameter] private Task<AuthenticationState> AuthenticationStateTask { get; set; } = null!;

    private bool _loading;
    private bool _isAdmin;
    private CourseModelForm _form = new();
    private TenantSettingModel _tenantSetting = new();
    private List<DisciplineType> _disciplines = new();
    private ConfirmationModal _confirmDeleteModalRef = null!;

    /// <summary>
    /// All sessions of the course, including those flagged Deleted that are still to be saved.
    /// </summary>
    private List<CourseEventModel> _events = new();
    private bool _editingEvents;

    /// <summary>
    /// Grows whenever the sessions are reloaded, so the generator and the participant grid,
    /// which read the sessions only when created, are built anew.
    /// </summary>
    private int _eventsVersion;
    private List<InstructorModel> _instructors = new();
    private List<InstructorAvailability> _availabilities = new();

    private List<CourseEventModel> VisibleEvents => _events.Where(x => !x.Deleted).OrderBy(x => x.Start).ToList();

    protected override async Task OnParametersSetAsync()
    {
        _loading = true;
        _isAdmin = (await AuthenticationStateTask).User.IsInRole("Administrator");
        _tenantSetting = await AppDataService.GetTenantSettingAsync();
        _instructors = (await InstructorService.GetInstructorsAsync()).ToList();
        var course = await CourseService.GetCourseAsync(Id);
        if (course != null)
        {
            _form = ToForm(course);
        }
        _disciplines = (await AppDataService.GetEnabledDisciplines()).Append(_form.Discipline).Distinct().ToList();
        await LoadEventsAsync();
        _loading = false;
    }

    private static CourseModelForm ToForm(CourseModel course) => new()
    {
        Id = course.Id,
        Name = course.Name,
        Description = course.Description,
        Discipline = course.Discipline,
        Start = course.Start,
        Duration = course.Duration,
        MinPax = course.MinPax,
        MaxPax = course.MaxPax,
        Price = course.Price,
        Pay = course.Pay,
        RegistrationStart = course.RegistrationStart,
        RegistrationEnd = course.RegistrationEnd,
        ShowInPublicRegistration = course.ShowInPublicRegistration,
        Group1 = course.Group1,
        Group2 = course.Group2,
        Group3 = course.Group3
    };

    private async Task SaveCourseAsync()
    {
        _loading = true;
        var saved = await CourseService.UpdateCourseAsync(_form);
        if (saved != null)
        {
            _form = ToForm(saved);
        }
        _loading = false;
    }

    private async Task DeleteCourseAsync()
    {
        if (await CourseService.DeleteCourseAsync(Id))
        {
            NavigationManager.NavigateTo("/course");
        }
    }

    private async Task LoadEventsAsync()
    {
        _events = (await CourseService.GetCourseEventsAsync(Id) ?? new List<CourseEventModel>()).ToList();
        _eventsVersion++;
    }

    private async Task StartEditingEventsAsync()
    {
        _editingEvents = true;
        await RefreshAvailabilitiesAsync();
    }

    private async Task CancelEditingEventsAsync()
    {
        _loading = true;
        _editingEvents = false;
        await LoadEventsAsync();
        _loading = false;
    }

    private async Task SaveEventsAsync()
    {
        _loading = true;
        var saved = await CourseService.UpsertCourseEventsAsync(Id, _events);
        // A failed call answers with an empty list (the toast is shown there), so an empty answer
        // is taken as saved only when no session is left; otherwise the edits and the editor stay.
        if (saved != null && (saved.Any() || !VisibleEvents.Any()))
        {
            _events = saved.ToList();
            _eventsVersion++;
            // A session the server could not store comes back flagged, and the editor stays open
            // to mend it.
            _editingEvents = _events.Any(x => x.HasError);
        }
        _loading = false;
    }

    /// <summary>
    /// The generated sessions join the list and all sessions are numbered anew by start time.
    /// </summary>
    private async Task OnEventsGeneratedAsync(List<CourseEventModel> generated)
    {
        _events.AddRange(generated);
        var sequence = 1;
        foreach (var courseEvent in VisibleEvents)
        {
            courseEvent.Sequence = sequence++;
        }
        await RefreshAvailabilitiesAsync();
    }

    private void OnEventChanged(CourseEventModel model)
    {
        StateHasChanged();
    }

    /// <summary>
    /// The editor has flagged the session Deleted; a session never saved is simply dropped.
    /// </summary>
    private void OnEventDeleted(CourseEventModel model)
    {
        if (model.Id == 0)
        {
            _events.Remove(model);
        }
    }

    private IList<InstructorAvailability> SelectedInstructors(CourseEventModel courseEvent) => courseEvent.Instructors
        .Select(id => _availabilities.FirstOrDefault(x => x.InstructorId == id))
        .Where(x => x != null)
        .ToList()!;

    /// <summary>
    /// An active instructor is available for a session when one of the instructor's shifts covers
    /// it; the count of such sessions is shown against the number of sessions.
    /// </summary>
    private async Task RefreshAvailabilitiesAsync()
    {
        var sessions = VisibleEvents;
        var shifts = sessions.Any()
            ? await ShiftService.GetShiftsAsync(sessions.Min(x => x.Start).Date, sessions.Max(x => x.End).Date.AddDays(1))
            : new List<BelriDex.Shared.Models.Shift.ShiftModel>();
        _availabilities = _instructors
            .Where(x => x.Active)
            .Select(instructor => new InstructorAvailability
            {
                InstructorId = instructor.Id,
                Name = instructor.Name ?? "",
                CourseEventCount = sessions.Count,
                AvailabilityCount = sessions.Count(session => shifts.Any(shift =>
                    shift.InstructorId == instructor.Id && shift.Start <= session.Start && shift.End >= session.End))
            })
            .ToList();
    }
}
