/*
 * Shows a modal form for adding, editing and deleting one shift, and reports each successful
 * change through OnShiftSaved. OnInitializedAsync loads the user's role, the instructor list and
 * the tenant settings once. A parent then calls OpenAsync with a shift, which copies it into a
 * fresh EditShiftForm and EditContext and shows the modal. Saving checks the form's rules and then
 * adds or updates depending on Id; deleting runs only after the confirmation overlay is confirmed.
 * EditShiftForm keeps the picked date and the "HH:mm" time strings in step with the model's Start
 * and End.
 */
using System.Linq.Expressions;
using Blazored.FluentValidation;
using FluentValidation;
using Blazorise;
using Blazorise.Icons.FontAwesome;
using BelriDex.Client.Services;
using BelriDex.Shared.Enums;
using BelriDex.Shared.Models.Settings;
using BelriDex.Shared.Models.Shift;
using BelriDex.Shared.Models.User;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace BelriDex.Client.Shared.Components.Modals;

public class ShiftModal : ComponentBase
{
    [Inject] 
    private IInstructorService InstructorService { get; set; } = default!;
    
    [Inject]
    private IShiftService ShiftService { get; set; } = default!;

    [Inject]
    private IAppDataService AppDataService { get; set; } = default!;
    
    /// <summary>
    /// Invoked after a successful add, update or delete, before the modal hides, so the parent can
    /// reload its data while the modal is still closing.
    /// </summary>
    [Parameter]
    public EventCallback OnShiftSaved { get; set; }
    
    /// <summary>
    /// Supplied by a cascading authentication state higher in the tree; OnInitializedAsync awaits
    /// it to read the user's roles.
    /// </summary>
    [CascadingParameter]
    private Task<AuthenticationState> AuthenticationStateTask { get; set; } = default!;
    
    /// <summary>
    /// Starts as an empty form with Id 0, so the first render has something to bind to; OpenAsync
    /// replaces it each time the modal opens.
    /// </summary>
    private EditShiftForm _form = new();
    /// <summary>
    /// The form's edit context, new with each form, so the footer's save button can validate it.
    /// </summary>
    private EditContext? _editContext;
    /// <summary>
    /// Set once from the Administrator role in OnInitializedAsync. Together with the tenant's ghost
    /// setting, it decides whether the ghost toggle is shown.
    /// </summary>
    private bool _isAdmin = false;
    /// <summary>
    /// Evaluated on every render, so the date field can switch between the two pickers without any
    /// stored state.
    /// </summary>
    private bool _isMobile => AppDataService.IsMobile();
    
    /// <summary>
    /// Filled by the component reference capture in BuildRenderTree. OpenAsync and CloseAsync
    /// dereference it, so they can only be used after the first render.
    /// </summary>
    private Blazorise.Modal _modal = default!;
    /// <summary>
    /// Drives the instructor options in RenderInstructorOptions; it stays empty until
    /// OnInitializedAsync finishes loading.
    /// </summary>
    private ICollection<InstructorModel> _instructors = new List<InstructorModel>();
    private ICollection<InstructorModel> _ghosts = new List<InstructorModel>();
    /// <summary>
    /// Starts as a new default object, so reads of GhostsEnabled during the first render don't hit
    /// null before the real settings arrive.
    /// </summary>
    private TenantSettingModel _tenantSetting = new();

    /// <summary>
    /// True while data loads or a request runs. The save button shows a spinner and is disabled
    /// while it is set, so a second click can't start another request.
    /// </summary>
    private bool _loading = false;
    private bool _confirming = false; // deletion confirmation
    /// <summary>
    /// Toggled by the admin's ghost checkbox. With ghosts enabled for the tenant, it switches the
    /// instructor list from flat to grouped.
    /// </summary>
    private bool _showGhosts = false;

    /// <summary>
    /// _loading stays true across the three awaits, so the save button is disabled until the role,
    /// instructors and settings are all in place.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        _loading = true;
        AuthenticationState authenticationState = await AuthenticationStateTask;
        
        _isAdmin = authenticationState.User.IsInRole(nameof(UserAccountType.Administrator));
        _instructors = await InstructorService.GetInstructorsAsync(false);
        _tenantSetting = await AppDataService.GetTenantSettingAsync(false);
        _loading = false;
    }
    
    /// <summary>
    /// Reached either through the EditForm's OnValidSubmit or through the footer button after
    /// EditContext.Validate succeeds. In both cases the rules have already passed.
    /// </summary>
    private async Task SubmitAsync()
    {
        _loading = true;
        bool success;
        // Id 0 marks a shift that isn't stored yet, as produced by the parameterless form and by
        // Reset, so it is added; any other Id is updated in place.
        if (_form.Id == 0)
        {
            success = await ShiftService.AddShiftAsync(_form);
        }
        else
        {
            success = await ShiftService.UpdateShiftAsync(_form);
        }

        // On failure the modal stays open with the user's input intact, and only the loading flag
        // is cleared, so the user can try again.
        if (success)
        {
            await OnShiftSaved.InvokeAsync();
            await _modal.Hide();
        }
        _loading = false;
    }

    private void ShowConfirm() => _confirming = true;

    /// <summary>
    /// Copying the shift into a new EditShiftForm means edits go to the form and not to the
    /// caller's ShiftModel. The new EditContext drops any validation messages left from the
    /// previous opening.
    /// </summary>
    public async Task OpenAsync(ShiftModel shiftModel)
    {
        _form = new EditShiftForm(shiftModel);
        _editContext = new EditContext(_form);
        // Clears a confirmation that was left open when the modal was last closed, so the overlay
        // doesn't reappear over a different shift.
        _confirming = false;
        await _modal.Show();
    }
    
    /// <summary>
    /// Hides the modal without saving; the edited form stays in memory until the next OpenAsync
    /// replaces it.
    /// </summary>
    public async Task CloseAsync()
    {
        await _modal.Hide();
    }

    /// <summary>
    /// Called only from the overlay's confirm callback, never directly from the delete button. On
    /// failure _confirming stays true, so the overlay stays up and the modal stays open.
    /// </summary>
    private async Task DeleteAsync()
    {
        _loading = true;
        if (await ShiftService.DeleteShiftAsync(_form.Id))
        {
            _confirming = false;
            await OnShiftSaved.InvokeAsync();
            await _modal.Hide();
        }
        _loading = false;
    }

    /// <summary>
    /// Builds the whole modal by hand. Each sequence number is a fixed literal that marks a
    /// position for the renderer's diffing, so a number must not be reused for a different node
    /// within the same builder.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Blazorise.Modal>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(modal =>
        {
            modal.OpenComponent<ModalContent>(2);
            modal.AddAttribute(3, "Style", "position: relative");
            modal.AddAttribute(4, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<ModalHeader>(5);
                content.AddAttribute(6, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenComponent<ModalTitle>(7);
                    header.AddAttribute(8, "ChildContent", (RenderFragment)(title => title.AddContent(9, "Vuoron tiedot")));
                    header.CloseComponent();
                    header.OpenComponent<CloseButton>(11);
                    header.CloseComponent();
                }));
                content.CloseComponent();

                content.OpenComponent<ModalBody>(13);
                content.AddAttribute(14, "ChildContent", (RenderFragment)(body =>
                {
                    body.OpenComponent<EditForm>(15);
                    // The ??= gives EditForm a context when none exists yet, such as the first
                    // render before OpenAsync; after that it reuses the context OpenAsync created,
                    // so validation state survives re-renders.
                    body.AddAttribute(16, "EditContext", _editContext ??= new EditContext(_form));
                    body.AddAttribute(17, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SubmitAsync));
                    // The fields bind to _form directly rather than to the passed EditContext;
                    // this works because that context was built over the same _form object.
                    body.AddAttribute(18, "ChildContent", (RenderFragment<EditContext>)(context => form =>
                    {
                        // Hooks the FluentValidation rules into the EditContext, so Validate and
                        // OnValidSubmit run the form's AbstractValidator rules.
                        form.OpenComponent<FluentValidationValidator>(19);
                        form.CloseComponent();
                        // The fields have no messages of their own, so the rule messages show here.
                        form.OpenComponent<ValidationSummary>(20);
                        form.CloseComponent();

                        form.OpenComponent<Field>(21);
                        form.AddAttribute(22, "Horizontal", true);
                        form.AddAttribute(23, "ChildContent", (RenderFragment)(field =>
                        {
                            field.OpenComponent<FieldLabel>(24);
                            field.AddAttribute(25, "ColumnSize", ColumnSize.Is4);
                            field.AddAttribute(26, "ChildContent", (RenderFragment)(label => label.AddContent(27, "Opettaja")));
                            field.CloseComponent();
                            field.OpenComponent<FieldBody>(29);
                            field.AddAttribute(30, "ColumnSize", ColumnSize.Is8);
                            field.AddAttribute(31, "ChildContent", (RenderFragment)(fieldBody =>
                            {
                                fieldBody.OpenComponent<Select<int>>(32);
                                // InstructorId 0, the value for a new or reset form, matches no
                                // option, so nothing is selected until the user picks someone, and
                                // the validator rejects 0.
                                fieldBody.AddAttribute(33, "SelectedValue", _form.InstructorId);
                                fieldBody.AddAttribute(34, "SelectedValueChanged", EventCallback.Factory.Create<int>(this, value => _form.InstructorId = value));
                                // The expression names _form.InstructorId as the bound field, so
                                // validation messages for that property attach to this select.
                                fieldBody.AddAttribute(35, "SelectedValueExpression", (Expression<Func<int>>)(() => _form.InstructorId));
                                fieldBody.AddAttribute(36, "ChildContent", (RenderFragment)RenderInstructorOptions);
                                fieldBody.CloseComponent();
                            }));
                            field.CloseComponent();
                        }));
                        form.CloseComponent();

                        form.OpenComponent<Field>(57);
                        form.AddAttribute(58, "Horizontal", true);
                        form.AddAttribute(59, "ChildContent", (RenderFragment)(field =>
                        {
                            field.OpenComponent<FieldLabel>(60);
                            field.AddAttribute(61, "ColumnSize", ColumnSize.Is4);
                            field.AddAttribute(62, "ChildContent", (RenderFragment)(label => label.AddMarkupContent(63, "Päivämäärä")));
                            field.CloseComponent();
                            field.OpenComponent<FieldBody>(65);
                            field.AddAttribute(66, "ColumnSize", ColumnSize.Is8);
                            field.AddAttribute(67, "ChildContent", (RenderFragment)(fieldBody =>
                            {
                                // Desktop uses the Blazorise DatePicker and mobile uses the
                                // browser's date input. Both write _form.Date, whose setter
                                // rebuilds Start and End from the kept time strings.
                                if (!_isMobile)
                                {
                                    fieldBody.OpenComponent<DatePicker<DateTime>>(68);
                                    fieldBody.AddAttribute(69, "Date", _form.Date);
                                    fieldBody.AddAttribute(70, "DateChanged", EventCallback.Factory.Create<DateTime>(this, value => _form.Date = value));
                                    fieldBody.AddAttribute(71, "DateExpression", (Expression<Func<DateTime>>)(() => _form.Date));
                                    fieldBody.CloseComponent();
                                    return;
                                }

                                fieldBody.OpenComponent<InputDate<DateTime>>(72);
                                fieldBody.AddAttribute(73, "class", "form-control");
                                fieldBody.AddAttribute(74, "Value", _form.Date);
                                fieldBody.AddAttribute(75, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, value => _form.Date = value));
                                fieldBody.AddAttribute(76, "ValueExpression", (Expression<Func<DateTime>>)(() => _form.Date));
                                fieldBody.CloseComponent();
                            }));
                            field.CloseComponent();
                        }));
                        form.CloseComponent();

                        form.OpenComponent<Field>(78);
                        form.AddAttribute(79, "Horizontal", true);
                        form.AddAttribute(80, "ChildContent", (RenderFragment)(field =>
                        {
                            field.OpenComponent<FieldLabel>(81);
                            field.AddAttribute(82, "ColumnSize", ColumnSize.Is4);
                            field.AddAttribute(83, "ChildContent", (RenderFragment)(label => label.AddContent(84, "Alkuaika")));
                            field.CloseComponent();
                            field.OpenComponent<FieldBody>(86);
                            field.AddAttribute(87, "ColumnSize", ColumnSize.Is8);
                            field.AddAttribute(88, "ChildContent", (RenderFragment)(fieldBody =>
                            {
                                // Each change writes StartTime, whose setter at once recomputes
                                // Start on the form's current date. For example, picking "14:05"
                                // sets Start to that day at 14:05.
                                fieldBody.OpenComponent<TimePicker2>(89);
                                fieldBody.AddAttribute(90, "Value", _form.StartTime);
                                fieldBody.AddAttribute(91, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _form.StartTime = value));
                                fieldBody.AddAttribute(92, "ValueExpression", (Expression<Func<string?>>)(() => _form.StartTime));
                                fieldBody.CloseComponent();
                            }));
                            field.CloseComponent();
                        }));
                        form.CloseComponent();

                        form.OpenComponent<Field>(94);
                        form.AddAttribute(95, "Horizontal", true);
                        form.AddAttribute(96, "ChildContent", (RenderFragment)(field =>
                        {
                            field.OpenComponent<FieldLabel>(97);
                            field.AddAttribute(98, "ColumnSize", ColumnSize.Is4);
                            field.AddAttribute(99, "ChildContent", (RenderFragment)(label => label.AddContent(100, "Loppuaika")));
                            field.CloseComponent();
                            field.OpenComponent<FieldBody>(102);
                            field.AddAttribute(103, "ColumnSize", ColumnSize.Is8);
                            field.AddAttribute(104, "ChildContent", (RenderFragment)(fieldBody =>
                            {
                                fieldBody.OpenComponent<TimePicker2>(105);
                                fieldBody.AddAttribute(106, "Value", _form.EndTime);
                                fieldBody.AddAttribute(107, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _form.EndTime = value));
                                fieldBody.AddAttribute(108, "ValueExpression", (Expression<Func<string?>>)(() => _form.EndTime));
                                fieldBody.CloseComponent();
                            }));
                            field.CloseComponent();
                        }));
                        form.CloseComponent();

                        // Everything in this block renders only for users in the Administrator
                        // role, so non-admins never see the ghost toggle or the planned-shift
                        // checkbox.
                        form.OpenComponent<AuthorizeView>(110);
                        form.AddAttribute(111, "Roles", nameof(UserAccountType.Administrator));
                        form.AddAttribute(112, "ChildContent", (RenderFragment<AuthenticationState>)(state => admin =>
                        {
                            // Needs the tenant to allow ghosts as well as the admin role from
                            // OnInitializedAsync. Without both, the toggle is hidden and
                            // _showGhosts can't change from the UI.
                            if (_tenantSetting.GhostsEnabled && _isAdmin)
                            {
                                admin.OpenComponent<Field>(113);
                                admin.AddAttribute(114, "Horizontal", true);
                                admin.AddAttribute(115, "ChildContent", (RenderFragment)(field =>
                                {
                                    field.OpenComponent<FieldLabel>(116);
                                    field.AddAttribute(117, "ColumnSize", ColumnSize.Is4);
                                    field.CloseComponent();
                                    field.OpenComponent<FieldBody>(119);
                                    field.AddAttribute(120, "ColumnSize", ColumnSize.Is8);
                                    field.AddAttribute(121, "ChildContent", (RenderFragment)(fieldBody =>
                                    {
                                        fieldBody.OpenComponent<Check<bool>>(122);
                                        fieldBody.AddAttribute(123, "Checked", _showGhosts);
                                        // Changing the toggle re-renders the component, and
                                        // RenderInstructorOptions then switches between the flat
                                        // and the grouped option list.
                                        fieldBody.AddAttribute(124, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => _showGhosts = value));
                                        fieldBody.AddAttribute(125, "CheckedExpression", (Expression<Func<bool>>)(() => _showGhosts));
                                        fieldBody.AddAttribute(126, "ChildContent", (RenderFragment)(check =>
                                        {
                                            check.AddMarkupContent(127, "Näytä haamut ");
                                            check.OpenComponent<Icon>(128);
                                            check.AddAttribute(129, "Name", FontAwesomeIcons.Ghost);
                                            check.CloseComponent();
                                        }));
                                        fieldBody.CloseComponent();
                                    }));
                                    field.CloseComponent();
                                }));
                                admin.CloseComponent();
                            }

                            admin.OpenComponent<Field>(130);
                            admin.AddAttribute(131, "Horizontal", true);
                            admin.AddAttribute(132, "ChildContent", (RenderFragment)(field =>
                            {
                                field.OpenComponent<FieldLabel>(133);
                                field.AddAttribute(134, "ColumnSize", ColumnSize.Is4);
                                field.CloseComponent();
                                field.OpenComponent<FieldBody>(136);
                                field.AddAttribute(137, "ColumnSize", ColumnSize.Is8);
                                field.AddAttribute(138, "ChildContent", (RenderFragment)(fieldBody =>
                                {
                                    fieldBody.OpenComponent<Check<bool>>(139);
                                    // Shown to every admin whatever the ghost setting is; it edits
                                    // IsPlanned on the form copy, which is saved with the rest of
                                    // the form.
                                    fieldBody.AddAttribute(140, "Checked", _form.IsPlanned);
                                    fieldBody.AddAttribute(141, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => _form.IsPlanned = value));
                                    fieldBody.AddAttribute(142, "CheckedExpression", (Expression<Func<bool>>)(() => _form.IsPlanned));
                                    fieldBody.AddAttribute(143, "ChildContent", (RenderFragment)(check => check.AddContent(144, "Varsinainen vuoro")));
                                    fieldBody.CloseComponent();
                                }));
                                field.CloseComponent();
                            }));
                            admin.CloseComponent();
                        }));
                        form.CloseComponent();
                    }));
                    body.CloseComponent();
                }));
                content.CloseComponent();

                content.OpenComponent<ModalFooter>(146);
                content.AddAttribute(147, "ChildContent", (RenderFragment)(footer =>
                {
                    // Only an existing shift (nonzero Id) can be deleted, so new shifts get no
                    // delete button.
                    if (_form.Id != 0)
                    {
                        footer.OpenComponent<Button>(148);
                        footer.AddAttribute(149, "Color", Color.Danger);
                        // The button only raises the confirmation flag; the delete itself waits
                        // for the overlay's confirm callback.
                        footer.AddAttribute(150, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, ShowConfirm));
                        footer.AddAttribute(151, "ChildContent", (RenderFragment)(button => button.AddContent(152, "Poista")));
                        footer.CloseComponent();
                    }

                    footer.OpenComponent<Button>(153);
                    footer.AddAttribute(154, "Color", Color.Secondary);
                    footer.AddAttribute(155, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, CloseAsync));
                    footer.AddAttribute(156, "ChildContent", (RenderFragment)(button => button.AddContent(157, "Sulje")));
                    footer.CloseComponent();

                    footer.OpenComponent<Button>(159);
                    footer.AddAttribute(160, "Color", Color.Primary);
                    // The button is outside the EditForm, so it runs the form's rules itself before saving.
                    footer.AddAttribute(161, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, () => _editContext!.Validate() ? SubmitAsync() : Task.CompletedTask));
                    footer.AddAttribute(162, "Loading", _loading);
                    footer.AddAttribute(163, "Disabled", _loading);
                    footer.AddAttribute(164, "ChildContent", (RenderFragment)(button => button.AddContent(165, "Tallenna")));
                    footer.CloseComponent();
                }));
                content.CloseComponent();

                content.OpenComponent<ConfirmationOverlay>(167);
                // Created with this as receiver, so the modal re-renders after DeleteAsync
                // finishes and the overlay's Visible picks up the cleared flag.
                content.AddAttribute(168, "OnConfirmCallback", EventCallback.Factory.Create(this, DeleteAsync));
                // The overlay's visibility follows _confirming, which is cleared by a successful
                // delete, by the overlay's "Ei" and when the modal opens.
                content.AddAttribute(169, "Visible", _confirming);
                content.AddAttribute(173, "VisibleChanged", EventCallback.Factory.Create<bool>(this, visible => _confirming = visible));
                content.AddAttribute(170, "Title", (RenderFragment)(title => title.AddMarkupContent(171, "Oletko varma, että haluat poistaa vuoron?")));
                content.CloseComponent();
            }));
            modal.CloseComponent();
        }));
        // Stores the Modal instance once it is rendered; OpenAsync and CloseAsync call Show and
        // Hide on it.
        builder.AddComponentReferenceCapture(172, value => _modal = (Blazorise.Modal)value);
        builder.CloseComponent();
    }

    /// <summary>
    /// With ghosts enabled and the toggle on, options are split into an Instructor group and a
    /// Ghost group; otherwise every loaded instructor is listed in one flat list.
    /// </summary>
    private void RenderInstructorOptions(RenderTreeBuilder builder)
    {
        if (_tenantSetting.GhostsEnabled && _showGhosts)
        {
            builder.OpenComponent<SelectGroup>(37);
            builder.AddAttribute(38, "Label", "Opettajat");
            builder.AddAttribute(39, "ChildContent", (RenderFragment)(group =>
            {
                // Only instructors whose account type is exactly Instructor go here, and only
                // Ghost goes in the next group. In the grouped view, any other account type
                // appears in neither group.
                foreach (InstructorModel instructor in _instructors.Where(x => x.UserAccountType == UserAccountType.Instructor))
                {
                    group.OpenComponent<SelectItem<int>>(40);
                    group.AddAttribute(41, "Value", instructor.Id);
                    group.AddAttribute(42, "ChildContent", (RenderFragment)(item => item.AddContent(43, instructor.Name)));
                    group.CloseComponent();
                }
            }));
            builder.CloseComponent();

            builder.OpenComponent<SelectGroup>(45);
            builder.AddAttribute(46, "Label", "Haamut");
            builder.AddAttribute(47, "ChildContent", (RenderFragment)(group =>
            {
                foreach (InstructorModel instructor in _instructors.Where(x => x.UserAccountType == UserAccountType.Ghost))
                {
                    group.OpenComponent<SelectItem<int>>(48);
                    group.AddAttribute(49, "Value", instructor.Id);
                    group.AddAttribute(50, "ChildContent", (RenderFragment)(item => item.AddContent(51, instructor.Name)));
                    group.CloseComponent();
                }
            }));
            builder.CloseComponent();
            // Stops here so the flat list below isn't rendered as well, which would list every
            // instructor twice.
            return;
        }

        foreach (InstructorModel instructor in _instructors)
        {
            builder.OpenComponent<SelectItem<int>>(52);
            builder.AddAttribute(53, "Value", instructor.Id);
            builder.AddAttribute(54, "ChildContent", (RenderFragment)(item => item.AddContent(55, instructor.Name)));
            builder.CloseComponent();
        }
    }

    // For handling the form state and validation
    private class EditShiftForm : ShiftModel
    {
        /// <summary>
        /// Leaves _start and _end null, so any date set later parses them as 00:00, and Id stays 0,
        /// so a submit adds a new shift.
        /// </summary>
        public EditShiftForm()
        {
        }
        
        public bool IsNew => Id == 0;
        
        /// <summary>
        /// End is rebuilt on Start's date, since the EndTime setter reads Date from Start. A shift
        /// from 22:00 to 02:00 the next day therefore comes back with End at 02:00 on the start
        /// day, earlier than Start.
        /// </summary>
        public EditShiftForm(ShiftModel shift)
        {
            Id = shift.Id;
            InstructorId = shift.InstructorId;
            Date = shift.Start.Date;
            // Times are kept as 24-hour "HH:mm" strings, such as "14:05" (invariant, as the time
            // input needs), which ParseTimeSpan reads back with ':' as the separator.
            StartTime = shift.Start.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture);
            EndTime = shift.End.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture);
            IsPlanned = shift.IsPlanned;
        }

        /// <summary>
        /// Date is set first and uses the old times; the two time assignments then rebuild Start
        /// and End on today's date with the 10:00 to 16:00 defaults.
        /// </summary>
        public void Reset()
        {
            Date = DateTime.Today;
            StartTime = "10:00";
            EndTime = "16:00";
            InstructorId = 0;
            Id = 0;
            IsPlanned = false;
        }
        
        /// <summary>
        /// The raw time strings are kept so a later Date change can reapply them. Start and End
        /// alone would lose text such as "9.30" that isn't in the stored "HH:mm" format.
        /// </summary>
        private string? _start;
        private string? _end;

        public string? StartTime
        {
            get => _start;
            set
            {
                _start = value;
                SetStart(Date, value);
            }
        }

        public string? EndTime
        {
            get => _end;
            set
            {
                _end = value;
                SetEnd(Date, value);
            }
        }

        /// <summary>
        /// There is no separate date field: the date is read back from Start. Setting it, for
        /// example with times "10:00" and "16:00", makes Start that day at 10:00 and End that day
        /// at 16:00.
        /// </summary>
        public DateTime Date
        {
            get => Start.Date;
            set
            {
                SetStart(value, _start);
                SetEnd(value, _end);
            }
        }

        private void SetEnd(DateTime date, string? value)
        {
            End = date.Add(ParseTimeSpan(value));
        }

        private void SetStart(DateTime date, string? value)
        {
            Start = date.Add(ParseTimeSpan(value));
        }
        
        /// <summary>
        /// A null value, or text with neither ':' nor '.', gives zero, which puts the time at
        /// midnight. A part that int.Parse can't read makes it throw rather than return.
        /// </summary>
        private TimeSpan ParseTimeSpan(string? value)
        {
            if (value is null)
            {
                return TimeSpan.Zero;
            }
            
            char delimiter;
            // ':' is checked before '.', so "9.30" is read with '.' as the separator, and a value
            // containing both is split on ':'.
            if (value.Contains(':'))
            {
                delimiter = ':';
            }
            else if (value.Contains('.'))
            {
                delimiter = '.';
            }
            else
            {
                return TimeSpan.Zero;
            }

            // Only the first two parts are used: "10:30:15" gives 10 hours and 30 minutes, and the
            // seconds are ignored.
            var split = value.Split(delimiter);
            int hours = int.Parse(split[0]);
            int minutes = int.Parse(split[1]);
            // Hours are not bounded here. "14:05" gives 845 minutes, while "25:00" gives 1500
            // minutes, which lands at 01:00 on the next day.
            return TimeSpan.FromMinutes((hours * 60) + minutes);
        }
    }

    /// <summary>
    /// Rules of the shift form: an instructor, both times as "HH:mm", and an end after the start
    /// on the same day.
    /// </summary>
    private class EditShiftFormValidator : AbstractValidator<EditShiftForm>
    {
        public EditShiftFormValidator()
        {
            // 0 is the "nothing chosen" value left by the new and reset forms, so this rule fails
            // until an instructor is picked.
            RuleFor(x => x.InstructorId).GreaterThan(0).WithMessage("Valitse opettaja");
            // The format checks use TimePicker2.TryNormalize rather than ParseTimeSpan, so text
            // that ParseTimeSpan would accept can still be rejected here.
            RuleFor(x => x.StartTime)
                .Must(value => TimePicker2.TryNormalize(value, out _))
                .WithMessage("Anna alkuaika muodossa hh:mm");
            RuleFor(x => x.EndTime)
                .Must(value => TimePicker2.TryNormalize(value, out _))
                .WithMessage("Anna loppuaika muodossa hh:mm");
            // The order check runs only when both times pass the format check, so a malformed time
            // produces just its format message. Because End shares Start's date, equal times such
            // as "10:00" and "10:00" fail, and so does an end on the next morning.
            RuleFor(x => x.EndTime)
                .Must((form, _) => form.End > form.Start)
                .When(x => TimePicker2.TryNormalize(x.StartTime, out _) && TimePicker2.TryNormalize(x.EndTime, out _))
                .WithMessage("Vuoron on päätyttävä alkamisensa jälkeen");
        }
    }

}
