/*
 * Admin page at a member-id route that loads one user, that user's members and their course
 * enrollments for the current season, and renders each member with enroll, edit, cancel and extras
 * actions. OnParametersSetAsync fetches the season first because its Start and End bound the
 * course query, then the user, members, courses and tenant settings. The four modals are rendered
 * after the container, and their references are captured during rendering, so the Show and Open
 * handlers rely on at least one render having completed. Each modal reports back through a
 * callback that refetches either the member list or the course list.
 */
using Blazorise;
using BelriDex.Client.Pages.Club.Components;
using BelriDex.Client.Services;
using BelriDex.Client.Shared.Components.Modals;
using BelriDex.Shared.Models.Club;
using BelriDex.Shared.Models.Course;
using BelriDex.Shared.Models.User;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BelriDex.Client.Pages.Club.Admin;

[Microsoft.AspNetCore.Authorization.Authorize]
[Route("/club/admin/member/{Id:int}")]
public class SupportMember : ComponentBase
{
    [Parameter]
    public int Id { get; set; }

    [Inject]
    private IInstructorService InstructorService { get; set; } = null!;
    [Inject]
    private ICourseService CourseService { get; set; } = null!;
    [Inject]
    private IClubService ClubService { get; set; } = null!;
    [Inject]
    private IAppDataService AppDataService { get; set; } = null!;

    /// <summary>
    /// Replaced wholesale on every parameter set; later reloads key their queries by this object's
    /// Id rather than the route Id.
    /// </summary>
    private SupportMemberModel _user = new();
    private BelriDex.Shared.Models.Settings.TenantSettingModel _tenantSettingModel = new();
    private ICollection<MemberModel> _members = new List<MemberModel>();
    private ICollection<MemberCourseModel> _courses = new List<MemberCourseModel>();
    private BelriDex.Shared.Models.Settings.SeasonModel _season = new();

    private MemberModal _memberModal = null!;
    private CourseWizardModal _courseWizardModal = null!;

    /// <summary>
    /// Holds the participant chosen for cancellation between opening the confirmation modal and its
    /// confirm callback, since the callback itself receives no argument.
    /// </summary>
    private CourseParticipantModel _currentParticipant = new();
    private ConfirmationModal _confirmModalRef = null!;
    private ExtrasEditModal _editExtrasModal = null!;
    private bool _loading;

    [CascadingParameter]
    private Task<AuthenticationState> AuthenticationStateTask { get; set; } = default!;

    protected override async Task OnInitializedAsync()
    {
        _loading = true;

        await AuthenticationStateTask;

        _loading = false;
    }

    /// <summary>
    /// Runs whenever the route Id changes as well as on first load, so navigating to another member
    /// refetches everything.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        _loading = true;

        _season = await AppDataService.GetCurrentSeasonAsync();
        _user = await ClubService.GetUserAsync(Id);
        _members = await ClubService.GetMembersAsync(Id);
        _courses = await ClubService.GetMemberCoursesAsync(Id, _season.Start, _season.End);

        _tenantSettingModel = await AppDataService.GetTenantSettingAsync(false);

        _loading = false;
    }

    private async Task OnMemberChanged(MemberModel model)
    {
        _loading = true;

        _members = await ClubService.GetMembersAsync(_user.Id);

        _loading = false;
    }

    private async Task ShowMemberModal(MemberModel? member)
    {
        // The "add" button passes null, so a fresh MemberModel is handed to the modal and it opens
        // for creating rather than editing.
        if (member == null)
        {
            member = new();
        }

        await _memberModal.OpenAsync(member, _user.Id);
    }

    private async Task ShowWizardModal(MemberModel member)
    {
        await _courseWizardModal.OpenAsync(member, _user);
    }

    private async Task ReloadCoursesAsync()
    {
        _loading = true;

        _courses = await ClubService.GetMemberCoursesAsync(_user.Id, _season.Start, _season.End);

        _loading = false;
    }

    private async Task ShowExtrasModalAsync(MemberCourseModel model) => await _editExtrasModal.ShowAsync(model);

    /// <summary>
    /// Only stores the participant and opens the dialog; the deletion happens in ConfirmDeleteAsync
    /// if the user confirms.
    /// </summary>
    private async Task ShowConfirmCancelModalAsync(CourseParticipantModel participant)
    {
        _currentParticipant = participant;
        await _confirmModalRef.ShowAsync();
    }

    private async Task ConfirmDeleteAsync()
    {
        _loading = true;

        // Deletion is sent as an upsert of a single participant carrying only the stored Id and
        // Deleted = true, under the stored CourseId.
        await CourseService.UpsertCourseParticipantsAsync(_currentParticipant.CourseId,
            new List<CourseParticipantModel> { new() { Id = _currentParticipant.Id, Deleted = true } },
            false);

        // Refetched for the same season window, so the cancelled enrollment disappears from the
        // member's course list.
        _courses = await ClubService.GetMemberCoursesAsync(_user.Id, _season.Start, _season.End);

        _loading = false;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Container>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<Components.SupportMember>(2);
            content.AddAttribute(3, "User", _user);
            content.CloseComponent();

            // The foreach variable is fresh per iteration in C#, so each member's enroll and edit
            // lambdas capture that member and not the last one.
            foreach (var member in _members)
            {
                content.OpenComponent<MemberItem>(4);
                content.AddAttribute(5, "ExtraEditingEnabled", true);
                content.AddAttribute(6, "OnEnrollClicked",
                    EventCallback.Factory.Create(this, () => ShowWizardModal(member)));
                content.AddAttribute(7, "OnEditClicked",
                    EventCallback.Factory.Create(this, () => ShowMemberModal(member)));
                content.AddAttribute(8, "OnCancelClicked",
                    EventCallback.Factory.Create<CourseParticipantModel>(this, ShowConfirmCancelModalAsync));
                content.AddAttribute(9, "OnEditExtrasClicked",
                    EventCallback.Factory.Create<MemberCourseModel>(this, ShowExtrasModalAsync));
                content.AddAttribute(10, "Member", member);
                // Each member sees only its own enrollments; with members 7 and 9, member 7's item
                // receives just the courses whose MemberId is 7.
                content.AddAttribute(11, "Courses", _courses.Where(c => c.MemberId == member.Id));
                content.CloseComponent();
            }

            content.OpenComponent<Button>(12);
            content.AddAttribute(13, "Color", Color.Primary);
            content.AddAttribute(14, "Clicked",
                EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowMemberModal(null)));
            content.AddAttribute(15, "ChildContent", (RenderFragment)(text => text.AddContent(16, "Lisää jäsen")));
            content.CloseComponent();
        }));
        builder.CloseComponent();

        // Rendered once, outside the member loop, so every member's buttons share this single
        // modal instance.
        builder.OpenComponent<MemberModal>(17);
        builder.AddAttribute(18, "OnMemberChangedCallback",
            EventCallback.Factory.Create<MemberModel>(this, OnMemberChanged));
        builder.AddComponentReferenceCapture(19, value => _memberModal = (MemberModal)value);
        builder.CloseComponent();

        builder.OpenComponent<CourseWizardModal>(20);
        // Both a completed enrollment and saved extras trigger the same course reload, leaving the
        // member list untouched.
        builder.AddAttribute(21, "OnEnrollmentCompleted",
            EventCallback.Factory.Create(this, ReloadCoursesAsync));
        builder.AddAttribute(22, "ShowNotificationControl", true);
        builder.AddComponentReferenceCapture(23, value => _courseWizardModal = (CourseWizardModal)value);
        builder.CloseComponent();

        builder.OpenComponent<ConfirmationModal>(24);
        builder.AddAttribute(25, "OnConfirmCallback",
            EventCallback.Factory.Create(this, ConfirmDeleteAsync));
        builder.AddComponentReferenceCapture(26, value => _confirmModalRef = (ConfirmationModal)value);
        builder.CloseComponent();

        builder.OpenComponent<ExtrasEditModal>(27);
        builder.AddAttribute(28, "OnExtrasSaved",
            EventCallback.Factory.Create(this, ReloadCoursesAsync));
        builder.AddComponentReferenceCapture(29, value => _editExtrasModal = (ExtrasEditModal)value);
        builder.CloseComponent();
    }
}
