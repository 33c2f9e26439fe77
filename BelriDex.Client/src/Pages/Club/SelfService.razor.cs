/*
 * Renders a self-service page where the signed-in user sees their own record, the members tied to
 * that user with each member's courses in the current season, and a tenant header with an image
 * and markdown text. OnInitializedAsync fills the fields that BuildRenderTree reads. Event
 * handlers re-fetch members or courses through the club service, replace those fields, and the
 * component then re-renders. The member, course-wizard and confirmation modals are stored as
 * references captured during rendering, so the handlers that open them depend on a first render
 * having completed. The _loading flag wraps each fetch and drives the Loading overlay.
 */
using BelriDex.Client.Extensions;
using BelriDex.Client.Services;
using BelriDex.Shared.Models.Club;
using BelriDex.Shared.Models.Course;
using BelriDex.Shared.Models.Settings;
using BelriDex.Shared.Models.User;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using BelriDex.Client.Pages.Club.Components;
using BelriDex.Client.Shared.Components;
using Markdig;
using Blazorise;

namespace BelriDex.Client.Pages.Club;

public class SelfService : ComponentBase
{
    #region services...
    [Inject] private IInstructorService? InstructorService { get; set; }
    [Inject] private ICourseService? CourseService { get; set; }
    [Inject] private IClubService? ClubService { get; set; }
    [Inject] private IAppDataService? AppDataService { get; set; }
    /// <summary>
    /// Supplied by a cascading authentication provider; it is dereferenced with ! in
    /// OnInitializedAsync, so the page assumes that provider is present.
    /// </summary>
    [CascadingParameter] private Task<AuthenticationState>? AuthenticationStateTask { get; set; }
    #endregion //services...

    #region local-members
    /// <summary>
    /// Each field starts as an empty instance so the first render, which runs before loading
    /// finishes, finds no nulls.
    /// </summary>
    private SupportMemberModel _user = new();
    private TenantSettingModel _tenantSettingModel = new();
    private ICollection<MemberModel> _members = new List<MemberModel>();
    private ICollection<MemberCourseModel> _courses = new List<MemberCourseModel>();
    private SeasonModel _season = new();
    /// <summary>
    /// Holds the enrollment chosen for cancellation between ShowConfirmCancelModalAsync and
    /// ConfirmDeleteAsync; the confirmation body also reads its Name.
    /// </summary>
    private CourseParticipantModel _currentParticipant = new();
    #endregion //local-members

    private bool _loading;
    private MemberModal? _memberModal;
    private CourseWizardModal _courseWizardModal;
    private MarkupString _markdown;

    private Modal _confirmModalRef;

    #region lifecycle...
    protected override async Task OnInitializedAsync()
    {
        // Blazor renders once when this method first awaits, so setting the flag here shows the
        // overlay during the loads below.
        _loading = true;
        int userId = (await AuthenticationStateTask!).User.GetInstructorId();
        _season = await AppDataService!.GetCurrentSeasonAsync();
        _user = await ClubService!.GetUserAsync(userId);
        _members = await ClubService!.GetMembersAsync(userId);
        // The course query needs the season dates, so it must run after the season is fetched
        // above.
        _courses = await ClubService!.GetMemberCoursesAsync(userId, _season.Start, _season.End);
        _tenantSettingModel = await AppDataService!.GetTenantSettingAsync();
        // A null PublicInfoText becomes an empty string before conversion. Casting to MarkupString
        // makes the HTML render as raw markup rather than escaped text.
        _markdown = (MarkupString)Markdig.Markdown.ToHtml(_tenantSettingModel.PublicInfoText ?? string.Empty);
        _loading = false;

    }
    #endregion //lifecycle...

    #region event-handlers...

    /// <summary>
    /// The passed model is not used; the whole member list for the current user is fetched again
    /// instead.
    /// </summary>
    private async Task OnMemberChanged(MemberModel model)
    {
        _loading = true;
        _members = await ClubService!.GetMembersAsync(_user.Id);
        _loading = false;
    }


    private async Task ShowMemberModal(MemberModel member)
    {
        // The add button passes null, so a blank MemberModel is opened for creating a new member,
        // while edit buttons pass the existing member.
        member ??= new MemberModel();
        //Since we're in self-service mode, lock the UserId
        await _memberModal.OpenAsync(member, _user.Id);
    }

    private async Task ShowWizardModal(MemberModel member)
    {
        //Since we're in self-service mode, lock the UserId
        await _courseWizardModal.OpenAsync(member, _user);
    }

    /// <summary>
    /// Invoked by the wizard's OnEnrollmentCompleted callback. It reloads only courses for the same
    /// season window used at startup.
    /// </summary>
    private async Task ReloadCoursesAsync()
    {
        _loading = true;
        _courses = await ClubService!.GetMemberCoursesAsync(_user.Id, _season.Start, _season.End);
        _loading = false;
    }

    private async Task ShowConfirmCancelModalAsync(CourseParticipantModel participant)
    {
        // The participant must be stored before Show so the modal body renders the right name.
        _currentParticipant = participant;
        await _confirmModalRef.Show();
    }

    private async Task ConfirmDeleteAsync()
    {
        _loading = true;
        // The dialog is hidden before the server call, so only the loading overlay is visible
        // while the cancellation runs.
        await _confirmModalRef.Hide();
        // Sends a single-item list to the upsert call holding just the participant Id and Deleted
        // = true, scoped to that participant's course.
        await CourseService!.UpsertCourseParticipantsAsync(_currentParticipant.CourseId, new List<CourseParticipantModel> { new() { Id = _currentParticipant.Id, Deleted = true } });
        // Re-fetches courses so the cancelled enrollment drops out of each member's list.
        _courses = await ClubService!.GetMemberCoursesAsync(_user.Id, _season.Start, _season.End);
        _loading = false;
    }

    private async Task CloseCancelConfirmationAsync()
    {
        await _confirmModalRef.Hide();
    }


    #endregion //event-handlers...

    #region rendering...
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The overlay comes first in the tree and is driven only by _loading.
        builder.OpenComponent<Loading>(0);
        builder.AddAttribute(1, "Visible", _loading);
        builder.CloseComponent();

        RenderHeader(builder);
        RenderMembers(builder);
        RenderModals(builder);
    }

    private void RenderHeader(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Div>(100);
        builder.AddAttribute(101, "Margin", Margin.IsAuto.FromStart.IsAuto.FromEnd);
        builder.AddAttribute(102, "style", "max-width: 1024px");
        // Sequence numbers inside nested fragments restart their own ranges (100s header, 200s
        // members, 300s modals) so the diff can match each frame across renders.
        builder.AddAttribute(103, "ChildContent", (RenderFragment)(header =>
        {
            header.OpenComponent<Div>(104);
            header.AddAttribute(105, "Margin", Margin.Is4.FromTop.IsAuto.FromStart.IsAuto.FromEnd);
            header.AddAttribute(106, "TextAlignment", TextAlignment.Center);
            header.AddAttribute(107, "ChildContent", (RenderFragment)(imageArea =>
            {
                imageArea.OpenComponent<Image>(108);
                imageArea.AddAttribute(109, "Fluid", true);
                imageArea.AddAttribute(110, "Source", _tenantSettingModel.PublicHeaderImageUrl);
                imageArea.CloseComponent();
            }));
            header.CloseComponent();

            header.OpenComponent<Div>(111);
            header.AddAttribute(112, "Padding", Padding.Is3);
            header.AddAttribute(113, "ChildContent", (RenderFragment)(infoArea =>
            {
                // Inserts the HTML produced in OnInitializedAsync below the header image.
                infoArea.AddContent(114, _markdown);
            }));
            header.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderMembers(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SupportMember>(200);
        builder.AddAttribute(201, "User", _user);
        builder.CloseComponent();

        // Every iteration reuses sequence numbers 202 to 207, so the renderer matches MemberItem
        // components to members by their position in the list.
        foreach (MemberModel m in _members)
        {
            builder.OpenComponent<MemberItem>(202);
            builder.AddAttribute(203, "OnEnrollClicked", EventCallback.Factory.Create(this, () => ShowWizardModal(m)));
            builder.AddAttribute(204, "OnEditClicked", EventCallback.Factory.Create(this, () => ShowMemberModal(m)));
            builder.AddAttribute(205, "OnCancelClicked", EventCallback.Factory.Create<CourseParticipantModel>(this, ShowConfirmCancelModalAsync));
            builder.AddAttribute(206, "Member", m);
            // Passes a lazy filter, so a member with Id 7 gets only the courses whose MemberId is
            // 7 from the current _courses.
            builder.AddAttribute(207, "Courses", _courses.Where(c => c.MemberId == m.Id));
            builder.CloseComponent();
        }

        builder.OpenComponent<Button>(208);
        builder.AddAttribute(209, "Color", Color.Primary);
        // null! is passed on purpose; ShowMemberModal turns it into a new empty member.
        builder.AddAttribute(210, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowMemberModal(null!)));
        builder.AddAttribute(211, "ChildContent", (RenderFragment)(label => label.AddMarkupContent(212, "Lisää jäsen")));
        builder.CloseComponent();
    }

    private void RenderModals(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MemberModal>(300);
        builder.AddAttribute(301, "OnMemberChangedCallback", EventCallback.Factory.Create<MemberModel>(this, OnMemberChanged));
        // _memberModal stays null until this capture runs during the first render.
        builder.AddComponentReferenceCapture(302, value => _memberModal = (MemberModal)value);
        builder.CloseComponent();

        builder.OpenComponent<CourseWizardModal>(303);
        // After enrollment completes, the course list is reloaded.
        builder.AddAttribute(304, "OnEnrollmentCompleted", EventCallback.Factory.Create(this, ReloadCoursesAsync));
        builder.AddComponentReferenceCapture(305, value => _courseWizardModal = (CourseWizardModal)value);
        builder.CloseComponent();

        // The confirmation dialog is built inline rather than as a separate component; its
        // reference is captured at 336 for Show and Hide.
        builder.OpenComponent<Modal>(306);
        builder.AddAttribute(307, "ChildContent", (RenderFragment)(modal =>
        {
            modal.OpenComponent<ModalContent>(308);
            modal.AddAttribute(309, "Centered", true);
            modal.AddAttribute(310, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<ModalHeader>(311);
                content.AddAttribute(312, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenComponent<ModalTitle>(313);
                    header.AddAttribute(314, "ChildContent", (RenderFragment)(title =>
                    {
                        title.AddContent(315, "Vahvistus ");
                        title.OpenComponent<Icon>(316);
                        title.AddAttribute(317, "Name", IconName.ExclamationTriangle);
                        title.CloseComponent();
                    }));
                    header.CloseComponent();

                    header.OpenComponent<CloseButton>(318);
                    header.CloseComponent();
                }));
                content.CloseComponent();

                content.OpenComponent<ModalBody>(319);
                content.AddAttribute(320, "ChildContent", (RenderFragment)(body =>
                {
                    body.AddMarkupContent(321, "Oletko aivan varma, että haluat perua ");
                    // Added with AddContent rather than as markup, so the participant name is
                    // HTML-encoded.
                    body.AddContent(322, _currentParticipant.Name);
                    body.AddMarkupContent(323, " ilmoittautumisen?<br>\n            HUOM! Peruminen tapahtuu heti ja paikka kurssilla vapautuu muille ilmoittautujille.");
                }));
                content.CloseComponent();

                content.OpenComponent<ModalFooter>(324);
                content.AddAttribute(325, "ChildContent", (RenderFragment)(footer =>
                {
                    footer.OpenComponent<Button>(326);
                    footer.AddAttribute(327, "Color", Color.Secondary);
                    footer.AddAttribute(328, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, CloseCancelConfirmationAsync));
                    footer.AddAttribute(329, "ChildContent", (RenderFragment)(label => label.AddContent(330, "Ei")));
                    footer.CloseComponent();

                    footer.OpenComponent<Button>(331);
                    footer.AddAttribute(332, "Color", Color.Primary);
                    // The confirm button starts the cancellation; the secondary button beside it
                    // only hides the dialog.
                    footer.AddAttribute(333, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, ConfirmDeleteAsync));
                    footer.AddAttribute(334, "ChildContent", (RenderFragment)(label => label.AddMarkupContent(335, "Kyllä")));
                    footer.CloseComponent();
                }));
                content.CloseComponent();
            }));
            modal.CloseComponent();
        }));
        // ShowConfirmCancelModalAsync, ConfirmDeleteAsync and CloseCancelConfirmationAsync all use
        // this captured reference.
        builder.AddComponentReferenceCapture(336, value => _confirmModalRef = (Modal)value);
        builder.CloseComponent();
    }
    #endregion //rendering...
}
