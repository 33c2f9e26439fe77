/*
 * Lists the current season's course participants, sorted by course name and then by participant
 * name, and saves the payment marks the administrator changes. The season is read once, when the
 * page starts. Each reload fetches the season's courses, which give the rows their course names,
 * then fetches the participants and empties the set of changed rows. Saving sends only the changed
 * rows and then reloads, so the page shows what the server holds.
 */
using BelriDex.Client.Pages.Course.Components;
using BelriDex.Client.Services;
using BelriDex.Shared.Enums;
using BelriDex.Shared.Models.Course;
using BelriDex.Shared.Models.Settings;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace BelriDex.Client.Pages.Course;

/// <summary>
/// The current season's course participants with their payment state. The administrator marks
/// payments by hand and saves the changed rows, or imports a bank payment file.
/// </summary>
[Authorize(Roles = "Administrator")]
[Route("/course/payments")]
public partial class CoursePayments
{
    [Inject] private IAppDataService AppDataService { get; set; } = null!;
    [Inject] private ICourseService CourseService { get; set; } = null!;

    private bool _loading;
    private SeasonModel? _season;
    private List<CourseParticipantModel> _participants = new();
    private Dictionary<int, string?> _courseNames = new();

    /// <summary>
    /// Rows whose payment mark was changed since the last load; only these are saved.
    /// </summary>
    private HashSet<CourseParticipantModel> _changed = new();
    private ImportPaymentsModal _importPaymentsModal = null!;

    protected override async Task OnInitializedAsync()
    {
        _loading = true;
        // Without a current season, _season stays null and RefreshAsync loads nothing, so the
        // lists stay empty.
        _season = await AppDataService.GetCurrentSeasonAsync();
        await RefreshAsync();
    }

    private async Task RefreshAsync()
    {
        _loading = true;
        if (_season != null)
        {
            var courses = await CourseService.GetCoursesAsync(_season.Start, _season.End);
            _courseNames = courses.ToDictionary(x => x.Id, x => x.Name);
            _participants = (await CourseService.GetMultiCourseParticipantsAsync(_season.Start, _season.End))
                .OrderBy(x => CourseName(x.CourseId))
                .ThenBy(x => x.Name)
                .ToList();
        }
        _changed.Clear();
        _loading = false;
    }

    /// <summary>
    /// A course missing from the season's list shows as its id: course 42 gives "#42". A listed
    /// course with a null name gives null.
    /// </summary>
    private string? CourseName(int courseId) => _courseNames.TryGetValue(courseId, out var name) ? name : $"#{courseId}";

    private static string StatusText(InvoiceStatusType status) => status switch
    {
        InvoiceStatusType.Invoiced => "Laskutettu",
        InvoiceStatusType.Paid => "Maksettu",
        _ => "Laskuttamatta"
    };

    private void OnPaymentChanged(CourseParticipantModel participant, bool paid)
    {
        // The row object itself is changed and the same object goes into the set. A row toggled
        // many times is kept once, and a row toggled back to its first state is still saved.
        participant.PaymentOk = paid;
        _changed.Add(participant);
    }

    private async Task SaveAsync()
    {
        _loading = true;
        // The result is not checked; the reload that follows replaces the rows with the server's
        // and clears _changed.
        await CourseService.UpdateMultiCourseParticipants(_changed);
        await RefreshAsync();
    }
}
