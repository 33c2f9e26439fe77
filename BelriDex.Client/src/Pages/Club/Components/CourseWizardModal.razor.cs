/*
 * Walks a member through enrolling in one course inside a modal dialog. Optional grouping steps
 * narrow the course list, a course step picks one course, and a confirmation step shows the extras
 * and price and submits. On initialization it loads the tenant settings and the current season's
 * courses, keeps only those open for public registration now, and works out the enabled groupings,
 * their option lists and the step names. The render tree is built by hand: Steps gets one item and
 * one panel per enabled grouping plus the course and confirmation steps, and NavigationAllowed
 * blocks moves past unfilled choices. A parent calls OpenAsync to show the dialog; submitting
 * upserts one participant, resets the wizard, closes the modal and raises OnEnrollmentCompleted.
 */
using System.Linq.Expressions;
using Blazorise;
using BelriDex.Client.Services;
using BelriDex.Client.Shared.Components;
using BelriDex.Shared.Models.Club;
using BelriDex.Shared.Models.Course;
using BelriDex.Shared.Models.Settings;
using BelriDex.Shared.Models.User;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace BelriDex.Client.Pages.Club.Components;
public class CourseWizardModal : ComponentBase
{
    /// <summary>
    /// Defaults to true, so a confirmation is requested even when ShowNotificationControl hides the
    /// checkbox that could change it.
    /// </summary>
    private bool _sendNotification = true;

    private string _selectedStep = "1";
    /// <summary>
    /// One filter value per grouping: slot 0 for group 1, slot 1 for group 2, slot 2 for group 3.
    /// An empty string is the "Valitse..." placeholder, which NavigationAllowed treats as no choice
    /// made.
    /// </summary>
    private List<string> _groupFilter = new() { "", "", "" };
    private MemberModel _member = new();
    private SupportMemberModel _user = new();
    private TenantSettingModel _tenantSettingModel = new();
    private CourseListModel SelectedCourse { get; set; } = new();
    /// <summary>
    /// Maps each extra of the selected course by Id to whether it is ticked. The SelectedCourseItem
    /// setter rebuilds it, so its keys are that course's extras, all starting unticked.
    /// </summary>
    private Dictionary<int, bool> _checkedExtras = new();
    /// <summary>
    /// Holds only the courses kept by the registration filter in OnInitializedAsync; the option
    /// lists, FilteredCourses and the course lookups all read from it.
    /// </summary>
    private IEnumerable<CourseListModel> _availableCourses = new List<CourseListModel>();
    /// <summary>
    /// Distinct values of the matching group across all available courses. They are not narrowed by
    /// choices made in earlier grouping steps.
    /// </summary>
    private List<string> _group1options = new();
    private List<string> _group2options = new();
    private List<string> _group3options = new();
    private int _lastGroupNumber = 0;
    /// <summary>
    /// Filter slots (0..2) of the enabled groupings, in step order; the n-th step leaves slot
    /// _groupSlots[n - 1].
    /// </summary>
    private List<int> _groupSlots = new();
    /// <summary>
    /// Drives both the Loading overlay and the busy, disabled state of the footer's next button.
    /// </summary>
    private bool _loading = false;
    private string? _selectedCourseItem;
    private Modal _modalRef = null!;
    private Steps _stepsRef = null!;
    /// <summary>
    /// Set only at the end of OnInitializedAsync. Until then BuildWizard renders nothing and
    /// NavigationAllowed allows every move.
    /// </summary>
    private bool _initialized = false;

    [Inject]
    private IAppDataService AppDataService { get; set; } = null!;

    [Inject]
    private ICourseService CourseService { get; set; } = null!;

    [Parameter]
    public EventCallback OnEnrollmentCompleted { get; set; }
    [Parameter]
    public bool ShowNotificationControl { get; set; }

    /// <summary>
    /// Step names are derived from _lastGroupNumber, so they are only correct after
    /// CalculateGroupingCount has run.
    /// </summary>
    private string CourseSelectionStep => $"{_lastGroupNumber + 1}";
    private string FinalStep => $"{_lastGroupNumber + 2}";
    /// <summary>
    /// The first enabled grouping's step, named by its group number, or the course selection when
    /// no grouping is enabled.
    /// </summary>
    private string FirstStep => _groupSlots.Count > 0 ? $"{_groupSlots[0] + 1}" : CourseSelectionStep;

    private string? SelectedCourseItem
    {
        get { return _selectedCourseItem; }
        // Every value is stored, but only a numeric one changes the selected course. An empty or
        // non-numeric value keeps the previous SelectedCourse and its ticked extras.
        set
        {
            _selectedCourseItem = value;
            if (!String.IsNullOrEmpty(value))
            {
                if (Int32.TryParse(value, out var courseId))
                {
                    var selectedCourse = _availableCourses.FirstOrDefault(x => x.Id == courseId)!;
                    SelectedCourse = selectedCourse;
                    // Changing course clears earlier ticks, because the new course has its own set
                    // of extras.
                    _checkedExtras = selectedCourse.Extras.ToDictionary(k => k.Id, v => false);
                }
            }
        }
    }

    private string PriceString
    {
        get
        {

            // Adds up the prices of the extras whose entry in _checkedExtras is true. Example:
            // course price 100 with extras priced 20 and 15, only the second ticked: 15 is added,
            // giving 115.
            var checkedExtrasAmount = SelectedCourse.Extras.Where(e => _checkedExtras.Where(k => k.Value).Select(k => k.Key).Contains(e.Id)).Sum(x => x.Price);
            // Formatted as currency with the "C" specifier, so the symbol and separators follow
            // the current culture.
            return (SelectedCourse.Price + checkedExtrasAmount).ToString("C");
        }
    }

    private async Task SubmitAsync()
    {
        _loading = true;
        // The participant is built before ResetAsync, which clears the group filters. The filters
        // are not part of the participant, but this order keeps the snapshot taken from the state
        // the user confirmed.
        var participant = MakeCourseParticipant();
        await CourseService.UpsertCourseParticipantsAsync(SelectedCourse.Id, new List<CourseParticipantModel> { participant }, _sendNotification);
        await ResetAsync();
        await CloseAsync();
        // Raised only after the dialog is closed, so the parent reacts to a finished enrollment.
        await OnEnrollmentCompleted.InvokeAsync();
        _loading = false;
    }

    private async Task ResetAsync()
    {
        // A new list is assigned rather than the old one cleared; the select bindings read
        // _groupFilter on each render, so they pick up the empty placeholders.
        _groupFilter = new() { "", "", "" };
        // _stepsRef is only captured once BuildWizard has rendered after initialization; before
        // that the wizard still starts at the first step.
        if (_stepsRef != null) await _stepsRef.SelectStep(FirstStep);
    }
    /// <summary>
    /// Extras carries only the Ids of ticked extras. The parent fields come from the support member
    /// passed to OpenAsync, and the rest from the member.
    /// </summary>
    private CourseParticipantModel MakeCourseParticipant() => new()
    {
        CourseId = SelectedCourse.Id,
        Name = _member.Name,
        YearOfBirth = _member.YearOfBirth,
        MemberId = _member.Id,
        Extras = _checkedExtras.Where(k => k.Value).Select(k => k.Key).ToList(),
        City = _member.City,
        ParentEmail = _user.Email,
        ParentName = _user.Name,
        ParentPhone = _user.Phone
    };

    private IEnumerable<CourseListModel> FilteredCourses
    {
        get
        {
            // The filters below are chained lazily and evaluated once by ToList, so each render
            // works from the current _groupFilter values.
            var result = _availableCourses;

            if (_tenantSettingModel.CourseGroup1Enabled)
            {
                // ElementAtOrDefault reads the slot belonging to group 1. A course matches only
                // when its group value equals the chosen value exactly, so no course matches while
                // the placeholder is still selected.
                result = result.Where(c => c.Group1 == _groupFilter.ElementAtOrDefault(0));
            }
            if (_tenantSettingModel.CourseGroup2Enabled)
            {
                result = result.Where(c => c.Group2 == _groupFilter.ElementAtOrDefault(1));
            }
            if (_tenantSettingModel.CourseGroup3Enabled)
            {
                result = result.Where(c => c.Group3 == _groupFilter.ElementAtOrDefault(2));
            }
            return result.ToList();
        }
    }

    /// <summary>
    /// Builds the course text on the confirmation step from the enabled group choices followed by
    /// the chosen course name. Example: groups 1 and 2 with "Juniors" and "Tuesday" and course
    /// "Basics" give "Juniors, Tuesday, Basics".
    /// </summary>
    private string CourseIdentifier
    {
        get
        {
            var values = new List<string>();
            if (_tenantSettingModel.CourseGroup1Enabled)
            {
                values.Add(_groupFilter[0]);
            }
            if (_tenantSettingModel.CourseGroup2Enabled)
            {
                values.Add(_groupFilter[1]);
            }
            if (_tenantSettingModel.CourseGroup3Enabled)
            {
                values.Add(_groupFilter[2]);
            }
            if (Int32.TryParse(_selectedCourseItem, out var courseId))
            {
                // The id came from a course listed in FilteredCourses, which draws only from
                // _availableCourses.
                var course = _availableCourses.FirstOrDefault(x => x.Id == courseId)!;
                values.Add(course.Name);
            }
            return String.Join(", ", values);
        }
    }

    protected override async Task OnInitializedAsync()
    {
        _loading = true;
        _tenantSettingModel = await AppDataService.GetTenantSettingAsync(false);
        var season = await AppDataService.GetCurrentSeasonAsync();
        var courses = await CourseService.GetCoursesAsync(season.Start, season.End);
        // Keeps a course only if it is shown in public registration, has at least one event, and
        // now lies in its registration window: on or after RegistrationStart and strictly before
        // RegistrationEnd.
        _availableCourses = courses.Where(c => c.ShowInPublicRegistration && c.EventCount > 0 && c.RegistrationEnd > DateTime.Now && c.RegistrationStart <= DateTime.Now).ToList();
        // Must run after _availableCourses is filled, because it builds the option lists from it,
        // and before FirstStep is read, because FirstStep depends on _groupSlots.
        CalculateGroupingCount();
        _selectedStep = FirstStep;
        _loading = false;
        // Set last, so the wizard and its navigation guard only come into play once the step names
        // and slots are final.
        _initialized = true;
    }

    /// <summary>
    /// Later enabled groups overwrite _lastGroupNumber, so it ends up as the highest enabled group
    /// number, not how many groups are enabled. For example, if only group 3 is enabled, it is 3,
    /// the course step is "4" and the final step is "5". _groupSlots lists the enabled ones.
    /// </summary>
    private void CalculateGroupingCount()
    {
        if (_tenantSettingModel.CourseGroup1Enabled)
        {
            _lastGroupNumber = 1;
            // Appends to _groupSlots in group order, so positions in the list line up with the
            // order in which grouping steps appear.
            _groupSlots.Add(0);
            _group1options = _availableCourses.Select(x => x.Group1).Distinct().ToList();
        }
        if (_tenantSettingModel.CourseGroup2Enabled)
        {
            _lastGroupNumber = 2;
            _groupSlots.Add(1);
            _group2options = _availableCourses.Select(x => x.Group2).Distinct().ToList();
        }
        if (_tenantSettingModel.CourseGroup3Enabled)
        {
            _lastGroupNumber = 3;
            _groupSlots.Add(2);
            _group3options = _availableCourses.Select(x => x.Group3).Distinct().ToList();
        }
    }

    /// <summary>
    /// Step guard passed to Steps. It does nothing until initialization has finished, and leaving
    /// the first index is always allowed. Otherwise it blocks two moves: going forward from course
    /// selection to confirmation when no course is picked, and leaving a grouping step whose filter
    /// value is still the empty placeholder. Step positions count only the enabled groupings.
    /// </summary>
    private bool NavigationAllowed(StepNavigationContext context)
    {
        if (_initialized)
        {
            // Returns before the grouping check below, which reads _groupSlots[CurrentStepIndex -
            // 1] and so needs an index of at least 1.
            if (context.CurrentStepIndex == 0)
            {
                return true;
            }
            // Positions follow the enabled groupings: with groups 1 and 3 enabled, count is 2,
            // course selection is position 3 and confirmation is 4. A move from 3 to 4 is refused
            // while no course is picked; moving back is still allowed.
            if (context.CurrentStepIndex == _groupSlots.Count + 1 && String.IsNullOrEmpty(SelectedCourseItem) && context.NextStepIndex == _groupSlots.Count + 2)
            {
                return false;
            }
            // A grouping step's position picks its filter slot through _groupSlots, so a disabled
            // earlier grouping is skipped.
            if (context.CurrentStepIndex <= _groupSlots.Count && String.IsNullOrEmpty(_groupFilter[_groupSlots[context.CurrentStepIndex - 1]]))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Reset runs before the new member and user are assigned, so the dialog always starts at the
    /// first step for a new participant.
    /// </summary>
    public async Task OpenAsync(MemberModel model, SupportMemberModel user)
    {
        await ResetAsync();
        _user = user;
        _member = model;
        // _modalRef is assigned by the reference capture in BuildRenderTree, so the component must
        // have rendered before it can be opened.
        await _modalRef.Show();
    }

    private async Task CloseAsync()
    {
        await _modalRef.Hide();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Modal>(0);
        // Each nested RenderFragment starts its own sequence numbering at 0, because sequence
        // numbers only need to be unique within one builder.
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(modal =>
        {
            modal.OpenComponent<Loading>(0);
            // The overlay is part of the dialog, so it covers the content during the initial load
            // and during submission.
            modal.AddAttribute(1, "Visible", _loading);
            modal.CloseComponent();
            modal.OpenComponent<ModalContent>(2);
            modal.AddAttribute(3, "Size", ModalSize.Large);
            modal.AddAttribute(4, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<ModalHeader>(0);
                content.AddAttribute(1, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenComponent<ModalTitle>(0);
                    header.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(0, "Ilmoittautuminen")));
                    header.CloseComponent();
                    header.OpenComponent<CloseButton>(2);
                    header.CloseComponent();
                }));
                content.CloseComponent();
                content.OpenComponent<ModalBody>(2);
                content.AddAttribute(3, "ChildContent", (RenderFragment)BuildWizard);
                content.CloseComponent();
                content.OpenComponent<ModalFooter>(4);
                content.AddAttribute(5, "ChildContent", (RenderFragment)BuildFooter);
                content.CloseComponent();
            }));
            modal.CloseComponent();
        }));
        // Captures the Modal instance that OpenAsync and CloseAsync use to show and hide the
        // dialog.
        builder.AddComponentReferenceCapture(2, value => _modalRef = (Modal)value);
        builder.CloseComponent();
    }

    private void BuildWizard(RenderTreeBuilder builder)
    {
        // Prevents Steps from being created before the step names and _selectedStep have been
        // worked out from the tenant settings.
        if (!_initialized)
        {
            return;
        }
        builder.OpenComponent<Steps>(0);
        // Every step change requested by Steps, including those from the footer buttons, goes
        // through this guard.
        builder.AddAttribute(1, "NavigationAllowed", (Func<StepNavigationContext, bool>)NavigationAllowed);
        builder.AddAttribute(2, "SelectedStep", _selectedStep);
        // Writes the step chosen inside Steps back into _selectedStep, so a re-render passes the
        // current step rather than the initial one.
        builder.AddAttribute(3, "SelectedStepChanged", EventCallback.Factory.Create<string>(this, (string value) => _selectedStep = value));
        builder.AddAttribute(4, "Items", (RenderFragment)BuildStepItems);
        builder.AddAttribute(5, "Content", (RenderFragment)BuildStepPanels);
        builder.AddComponentReferenceCapture(6, value => _stepsRef = (Steps)value);
        builder.CloseComponent();
    }

    private void BuildStepItems(RenderTreeBuilder builder)
    {
        // Sequence bases of 0, 3, 6, 9 and 12 leave three numbers for each call, since BuildStep
        // uses sequence, sequence + 1 and sequence + 2.
        if (_tenantSettingModel.CourseGroup1Enabled)
        {
            // Grouping steps are named by their group number, matching the panel names in
            // BuildStepPanels, so each item pairs with its panel.
            BuildStep(builder, 0, "1", _tenantSettingModel.CourseGroup1Name);
        }
        if (_tenantSettingModel.CourseGroup2Enabled)
        {
            BuildStep(builder, 3, "2", _tenantSettingModel.CourseGroup2Name);
        }
        if (_tenantSettingModel.CourseGroup3Enabled)
        {
            BuildStep(builder, 6, "3", _tenantSettingModel.CourseGroup3Name);
        }
        BuildStep(builder, 9, CourseSelectionStep, "Kurssivalinta");
        BuildStep(builder, 12, FinalStep, "Vahvistus");
    }

    private static void BuildStep(RenderTreeBuilder builder, int sequence, string name, string title)
    {
        builder.OpenComponent<Step>(sequence);
        builder.AddAttribute(sequence + 1, "Name", name);
        builder.AddAttribute(sequence + 2, "ChildContent", (RenderFragment)(step => step.AddContent(0, title)));
        builder.CloseComponent();
    }

    private void BuildStepPanels(RenderTreeBuilder builder)
    {
        // Mirrors BuildStepItems: the same conditions, names and sequence bases, so every item has
        // a panel of the same name.
        if (_tenantSettingModel.CourseGroup1Enabled)
        {
            // The filter index passed here is the slot the panel's select writes to and the slot
            // NavigationAllowed checks for this group.
            BuildGroupPanel(builder, 0, "1", _tenantSettingModel.CourseGroup1Name, 0, _group1options);
        }
        if (_tenantSettingModel.CourseGroup2Enabled)
        {
            BuildGroupPanel(builder, 3, "2", _tenantSettingModel.CourseGroup2Name, 1, _group2options);
        }
        if (_tenantSettingModel.CourseGroup3Enabled)
        {
            BuildGroupPanel(builder, 6, "3", _tenantSettingModel.CourseGroup3Name, 2, _group3options);
        }
        builder.OpenComponent<StepPanel>(9);
        builder.AddAttribute(10, "Name", CourseSelectionStep);
        builder.AddAttribute(11, "ChildContent", (RenderFragment)BuildCourseSelection);
        builder.CloseComponent();
        builder.OpenComponent<StepPanel>(12);
        builder.AddAttribute(13, "Name", FinalStep);
        builder.AddAttribute(14, "ChildContent", (RenderFragment)BuildConfirmation);
        builder.CloseComponent();
    }

    private void BuildGroupPanel(RenderTreeBuilder builder, int sequence, string name, string label, int filterIndex, List<string> options)
    {
        builder.OpenComponent<StepPanel>(sequence);
        builder.AddAttribute(sequence + 1, "Name", name);
        builder.AddAttribute(sequence + 2, "ChildContent", (RenderFragment)(panel =>
        {
            panel.OpenComponent<Field>(0);
            panel.AddAttribute(1, "ChildContent", (RenderFragment)(field =>
            {
                field.OpenComponent<FieldLabel>(0);
                field.AddAttribute(1, "ChildContent", (RenderFragment)(fieldLabel => fieldLabel.AddContent(0, label)));
                field.CloseComponent();
                field.OpenComponent<FieldBody>(2);
                field.AddAttribute(3, "ChildContent", (RenderFragment)(body =>
                {
                    body.OpenComponent<Select<string>>(0);
                    // SelectedValue, SelectedValueChanged and SelectedValueExpression together
                    // form a two-way binding to this group's filter slot.
                    body.AddAttribute(1, "SelectedValue", _groupFilter[filterIndex]);
                    body.AddAttribute(2, "SelectedValueChanged", EventCallback.Factory.Create<string>(this, (string value) => _groupFilter[filterIndex] = value));
                    body.AddAttribute(3, "SelectedValueExpression", (Expression<Func<string>>)(() => _groupFilter[filterIndex]));
                    body.AddAttribute(4, "ChildContent", (RenderFragment)(select =>
                    {
                        // The placeholder's value is the empty string, which leaves the step
                        // blocked until a real option is chosen.
                        BuildSelectItem(select, 0, string.Empty, "Valitse...");
                        foreach (var option in options)
                        {
                            // Reusing one sequence number inside the loop is allowed; each
                            // iteration adds a sibling frame with the same number.
                            BuildSelectItem(select, 3, option, option);
                        }
                    }));
                    body.CloseComponent();
                }));
                field.CloseComponent();
            }));
            panel.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private static void BuildSelectItem(RenderTreeBuilder builder, int sequence, string value, string text)
    {
        builder.OpenComponent<SelectItem<string>>(sequence);
        builder.AddAttribute(sequence + 1, "Value", value);
        builder.AddAttribute(sequence + 2, "ChildContent", (RenderFragment)(item => item.AddContent(0, text)));
        builder.CloseComponent();
    }

    private void BuildCourseSelection(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, "<h3>Valitse kurssi: </h3>");
        builder.OpenComponent<ListGroup>(1);
        builder.AddAttribute(2, "Mode", ListGroupMode.Selectable);
        // The selected item is a string; the SelectedCourseItem setter parses it as a course id
        // and updates SelectedCourse and the extras.
        builder.AddAttribute(3, "SelectedItem", SelectedCourseItem);
        builder.AddAttribute(4, "SelectedItemChanged", EventCallback.Factory.Create<string>(this, (string value) => SelectedCourseItem = value));
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(list =>
        {
            // Only courses that match every enabled group filter are listed, so changing a
            // grouping choice changes this list on the next render.
            foreach (var course in FilteredCourses)
            {
                list.OpenComponent<CourseItem>(0);
                list.AddAttribute(1, "Course", course);
                list.CloseComponent();
            }
        }));
        builder.CloseComponent();
    }

    private void BuildConfirmation(RenderTreeBuilder builder)
    {
        // Sequence bases step by three because BuildInfoRow uses sequence and sequence + 1.
        BuildInfoRow(builder, 0, "Osallistujan tiedot", row =>
        {
            row.AddContent(0, _member.MemberNumber);
            row.AddContent(1, ", ");
            row.AddContent(2, _member.Name);
        });
        BuildInfoRow(builder, 3, "Kurssi", row => row.AddContent(0, CourseIdentifier));
        // The extras row is left out entirely when the selected course has no extras.
        if (SelectedCourse.Extras.Any())
        {
            BuildInfoRow(builder, 6, "Lisäpalvelut", BuildExtras);
        }
        BuildInfoRow(builder, 9, "Hinta", row => row.AddContent(0, PriceString));
        // When the checkbox is hidden, _sendNotification keeps its current value, true unless
        // changed earlier.
        if (ShowNotificationControl)
        {
            BuildInfoRow(builder, 12, null, row =>
            {
                row.OpenComponent<Check<bool>>(0);
                row.AddAttribute(1, "Checked", _sendNotification);
                row.AddAttribute(2, "CheckedChanged", EventCallback.Factory.Create<bool>(this, (bool value) => _sendNotification = value));
                row.AddAttribute(3, "CheckedExpression", (Expression<Func<bool>>)(() => _sendNotification));
                row.AddAttribute(4, "ChildContent", (RenderFragment)(check => check.AddContent(0, "Lähetä ilmoittautumisvahvistus")));
                row.CloseComponent();
            });
        }
        BuildInfoRow(builder, 15, null, row =>
        {
            row.OpenComponent<Button>(0);
            row.AddAttribute(1, "Color", Color.Primary);
            // Submission is started only from this button on the confirmation step; the footer's
            // next button cannot submit.
            row.AddAttribute(2, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, SubmitAsync));
            row.AddAttribute(3, "ChildContent", (RenderFragment)(button => button.AddContent(0, "Vahvista ilmoittautuminen")));
            row.CloseComponent();
        });
    }

    private static void BuildInfoRow(RenderTreeBuilder builder, int sequence, string? label, RenderFragment content)
    {
        builder.OpenComponent<Row>(sequence);
        builder.AddAttribute(sequence + 1, "ChildContent", (RenderFragment)(row =>
        {
            row.OpenComponent<Column>(0);
            row.AddAttribute(1, "ColumnSize", ColumnSize.Is3);
            // A null label leaves the 3-wide column empty, so unlabelled rows such as the checkbox
            // and the button line up with the labelled content.
            if (label != null)
            {
                row.AddAttribute(2, "ChildContent", (RenderFragment)(column => column.AddContent(0, label)));
            }
            row.CloseComponent();
            row.OpenComponent<Column>(3);
            row.AddAttribute(4, "ColumnSize", ColumnSize.Is9);
            row.AddAttribute(5, "ChildContent", content);
            row.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void BuildExtras(RenderTreeBuilder builder)
    {
        foreach (var extra in SelectedCourse.Extras)
        {
            builder.OpenComponent<Field>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(field =>
            {
                field.OpenComponent<FieldBody>(0);
                field.AddAttribute(1, "ChildContent", (RenderFragment)(body =>
                {
                    body.OpenComponent<Check<bool>>(0);
                    // Indexing assumes _checkedExtras holds every extra of SelectedCourse, which
                    // the SelectedCourseItem setter sets up when a course is picked.
                    body.AddAttribute(1, "Checked", _checkedExtras[extra.Id]);
                    // The foreach variable is new for each iteration, so each checkbox's lambdas
                    // refer to their own extra's Id.
                    body.AddAttribute(2, "CheckedChanged", EventCallback.Factory.Create<bool>(this, (bool value) => _checkedExtras[extra.Id] = value));
                    body.AddAttribute(3, "CheckedExpression", (Expression<Func<bool>>)(() => _checkedExtras[extra.Id]));
                    body.AddAttribute(4, "ChildContent", (RenderFragment)(check =>
                    {
                        check.AddContent(0, extra.Name);
                        check.AddContent(1, ", ");
                        // The price is added as a raw value, without the currency formatting used
                        // in PriceString.
                        check.AddContent(2, extra.Price);
                    }));
                    body.CloseComponent();
                }));
                field.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }

    private void BuildFooter(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Button>(0);
        builder.AddAttribute(1, "Color", Color.Secondary);
        // Moves go through Steps, so NavigationAllowed can refuse them.
        builder.AddAttribute(2, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, () => _stepsRef.PreviousStep()));
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(button => button.AddContent(0, "Edellinen")));
        builder.CloseComponent();
        builder.OpenComponent<Button>(4);
        builder.AddAttribute(5, "Color", Color.Primary);
        builder.AddAttribute(6, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, () => _stepsRef.NextStep()));
        builder.AddAttribute(7, "Loading", _loading);
        // Disabled while loading, so the user cannot advance during initialization or submission.
        builder.AddAttribute(8, "Disabled", _loading);
        builder.AddAttribute(9, "ChildContent", (RenderFragment)(button => button.AddContent(0, "Seuraava")));
        builder.CloseComponent();
    }
}
