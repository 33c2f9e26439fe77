/*
 * Shows a modal dialog for editing one pause, lunch or absence event of an instructor, covering
 * its type, start and end times and description, and saves or deletes it through the event
 * service. A caller opens it with OpenAsync, which loads the event into the private EditPauseForm.
 * The form's string time properties convert between the HH:mm text shown in the pickers and the
 * event's DateTime fields. Save and confirmed delete call the service, hide the dialog on success
 * and report the model and the kind of change through OnEventChangedCallback. The shifts passed in
 * through Shifts let two buttons snap the times to the instructor's shifts on that day, and the
 * whole UI is built in code in BuildRenderTree.
 */
using BelriDex.Client.Services;
using BelriDex.Client.Shared.Components;
using BelriDex.Shared.Enums;
using BelriDex.Shared.Models;
using BelriDex.Shared.Models.Event;
using BelriDex.Shared.Models.Shift;
using BelriDex.Shared.Models.User;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace BelriDex.Client.Pages.Event.Components
{
    /// <summary>
    /// The UI comes from the hand-written BuildRenderTree, which reads the state fields below on
    /// each render, so a change made inside an event handler shows up on the render that follows
    /// the handler.
    /// </summary>
    public class PauseModal : ComponentBase
    {
        /// <summary>
        /// Starts with a null instructor list and default models, so the first render, which can
        /// run before OnInitializedAsync finishes its await, has a non-null model to bind to. It is
        /// replaced once the instructors are loaded.
        /// </summary>
        private EditPauseForm _editPauseForm = new(default);
        /// <summary>
        /// Captured from the rendered Blazorise Modal in BuildRenderTree. OpenAsync and CloseAsync
        /// go through it, so they only work after the first render has set it.
        /// </summary>
        private Blazorise.Modal _modalRef;
        private EditForm _editForm;
        /// <summary>
        /// Instructors fetched once at initialization and handed to EditPauseForm, which looks up
        /// each opened event's instructor in them.
        /// </summary>
        private ICollection<InstructorModel> _instructors = new List<InstructorModel>();
        /// <summary>
        /// True while a save or delete call runs. The footer buttons are rendered disabled and in
        /// their loading state while it is set, which blocks repeated clicks during the call.
        /// </summary>
        private bool _loading = false;
        /// <summary>
        /// Controls the delete confirmation overlay. It is set only by the delete button and
        /// cleared by the overlay's "Ei" and when the dialog opens or closes.
        /// </summary>
        private bool _confirming = false;

        /// <summary>
        /// Shifts known to the parent view, possibly for several instructors and days; the snap
        /// buttons filter them down to the event's instructor and day.
        /// </summary>
        [Parameter] public ICollection<ShiftModel> Shifts { get; set; } = new List<ShiftModel>();

        [Inject] private IAppDataService AppDataService { get; set; }
        [Inject] private IInstructorService InstructorService { get; set; }
        [Inject] private IEventService EventService { get; set; }
        [Inject] ILogger<PauseModal> logger { get; set; }

        /// <summary>
        /// An Id of 0 means the event has not been stored yet, so the title gets the new-entry
        /// prefix. An Id of 0 also selects Add in HandleValidSubmit.
        /// </summary>
        private string _modalTitle =>
            _editPauseForm.EventModel.Id != 0
                 ? _editPauseForm.EventModel.Abbreviation
                 : "UUSI: " + _editPauseForm.EventModel.Abbreviation;

        /// <summary>
        /// Invoked only after a successful save or delete, with the event and the change type, so
        /// the parent can update its own data. It is not invoked when the service call fails.
        /// </summary>
        [Parameter] public EventCallback<EventChangedArgs> OnEventChangedCallback { get; set; }

        protected override async Task OnInitializedAsync()
        {
            // The false argument is passed through unchanged. The result must contain the
            // instructor of every event later passed to OpenAsync.
            _instructors = await InstructorService.GetInstructorsAsync(false);
            // Rebuilds the form around the loaded list, dropping the placeholder. OpenAsync
            // therefore has to run after initialization, or its event would be lost or looked up
            // in a null list.
            _editPauseForm = new(_instructors);
        }

        /// <summary>
        /// Entry point for the parent: loads the event into the form and shows the dialog. It
        /// throws from SetEventModel when the event's instructor cannot be resolved, and the dialog
        /// then stays hidden.
        /// </summary>
        public async Task OpenAsync(EventModel eventModel)
        {
            // Clears a confirmation left visible from an earlier opening, so the dialog does not
            // open with the delete prompt on top.
            _confirming = false;
            _editPauseForm.SetEventModel(eventModel);
            await _modalRef.Show();
        }

        /// <summary>
        /// Used by the cancel button and after a successful delete. Resetting the confirmation
        /// first means a reopened dialog starts without the overlay.
        /// </summary>
        private async Task CloseAsync()
        {
            _confirming = false;
            await _modalRef.Hide();
        }

        /// <summary>
        /// Only shows the overlay; the delete itself runs from the overlay's confirm callback.
        /// </summary>
        private void ShowConfirming()
        {
            _confirming = true;
        }

        /// <summary>
        /// Decides between Add and Update before the call, so the change type reflects the state
        /// the user submitted. A null result from the service keeps the dialog open with the edits
        /// intact. The loading flag is reset in both cases.
        /// </summary>
        public async Task HandleValidSubmit()
        {
            _loading = true;
            // Computed from the submitted model before the upsert, so the change type does not
            // depend on what the service returns or writes back.
            var changeType = _editPauseForm.EventModel.Id == 0
                ? EventChangeType.Add
                : EventChangeType.Update;

            var eventModel =
                await EventService.UpsertEventAsync(_editPauseForm.EventModel);

            if (eventModel != null)
            {
                await _modalRef.Hide();
                // Passes the model returned by the service rather than the form's model, so the
                // parent receives what the service handed back.
                await OnEventChangedCallback.InvokeAsync(new EventChangedArgs(eventModel, changeType));
            }
            _loading = false;
        }

        /// <summary>
        /// Runs from the confirmation overlay. On success it closes the dialog, which also clears
        /// the confirmation, and then reports the form's model with Delete. On a false result the
        /// dialog and overlay stay as they are, and only the loading flag is reset.
        /// </summary>
        public async Task DeleteEventAsync()
        {
            _loading = true;
            if (await EventService.DeleteEvent(_editPauseForm.EventModel.Id))
            {
                await CloseAsync();
                // The form's model is reported because the service returns only a flag, so the
                // parent gets the event as it was shown in the dialog.
                await OnEventChangedCallback
                    .InvokeAsync(new EventChangedArgs(_editPauseForm.EventModel, EventChangeType.Delete));
            }
            _loading = false;
        }

        /// <summary>
        /// Snaps the end time to the latest end among this instructor's shifts on the pause's day
        /// (a week view holds other days' shifts too). With no such shift the end is left
        /// unchanged. With two shifts ending at 12:00 and 16:00, the end becomes 16:00.
        /// </summary>
        private void SetToEndOfShift()
        {
            // Instructor is the one resolved from the event's InstructorId in SetEventModel, so
            // the match uses the event's own instructor. Date is the day of the event's start.
            List<ShiftModel> shifts = Shifts.Where(x => x.InstructorId == _editPauseForm.Instructor.Id && x.Start.Date == _editPauseForm.Date).ToList();
            if (!shifts.Any()) return;

            _editPauseForm.EventModel.End = shifts.Max(x => x.End);
        }

        /// <summary>
        /// Mirror of SetToEndOfShift: it takes the earliest start among the instructor's shifts on
        /// the pause's day, or does nothing if there are none.
        /// </summary>
        private void SetToStartOfShift()
        {
            List<ShiftModel> shifts = Shifts
                .Where(x => x.InstructorId == _editPauseForm.Instructor.Id && x.Start.Date == _editPauseForm.Date)
                .ToList();
            if (!shifts.Any()) return;

            // The whole DateTime of the earliest shift start is copied, date included. With shifts
            // starting at 08:00 and 13:00, the pause start becomes 08:00.
            _editPauseForm.EventModel.Start = shifts.Min(x => x.Start);
        }

        /// <summary>
        /// Builds the tree a Razor template would: a Modal holding content with a header, a body
        /// with an EditForm, a footer and the delete overlay. Each sequence number is tied to its
        /// place in the code, and Blazor's diffing relies on that to match frames between renders.
        /// A new frame needs a number not used elsewhere in this method.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Blazorise.Modal>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(modal =>
            {
                modal.OpenComponent<Blazorise.ModalContent>(2);
                modal.AddAttribute(3, "Size", Blazorise.ModalSize.Default);
                modal.AddAttribute(4, "Style", "position: relative");
                modal.AddAttribute(5, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<Blazorise.ModalHeader>(6);
                    content.AddAttribute(7, "ChildContent", (RenderFragment)(header =>
                    {
                        header.OpenComponent<Blazorise.ModalTitle>(8);
                        header.AddAttribute(9, "ChildContent", (RenderFragment)(title =>
                        {
                            title.AddContent(10, _modalTitle);
                        }));
                        header.CloseComponent();
                        header.OpenComponent<Blazorise.CloseButton>(12);
                        header.CloseComponent();
                    }));
                    content.CloseComponent();

                    content.OpenComponent<Blazorise.ModalBody>(14);
                    content.AddAttribute(15, "ChildContent", (RenderFragment)(body =>
                    {
                        // OnValidSubmit runs HandleValidSubmit when the form is submitted and
                        // validation passes. The footer's save button calls the same method
                        // directly from its click handler.
                        body.OpenComponent<EditForm>(16);
                        body.AddAttribute(17, "Model", _editPauseForm);
                        body.AddAttribute(18, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleValidSubmit));
                        body.AddAttribute(19, "ChildContent", (RenderFragment<EditContext>)(context => form =>
                        {
                            form.OpenComponent<Blazorise.Field>(20);
                            form.AddAttribute(21, "Horizontal", true);
                            form.AddAttribute(22, "ChildContent", (RenderFragment)(field =>
                            {
                                field.OpenComponent<Blazorise.FieldLabel>(23);
                                field.AddAttribute(24, "ColumnSize", Blazorise.ColumnSize.Is3.OnTablet);
                                field.AddAttribute(25, "TextWeight", Blazorise.TextWeight.SemiBold);
                                field.AddAttribute(26, "ChildContent", (RenderFragment)(label =>
                                {
                                    label.AddContent(27, "Tauko");
                                }));
                                field.CloseComponent();
                                field.OpenComponent<Blazorise.FieldBody>(29);
                                field.AddAttribute(30, "ColumnSize", Blazorise.ColumnSize.Is9.OnTablet);
                                field.AddAttribute(31, "ChildContent", (RenderFragment)(fieldBody =>
                                {
                                    // Two-way binding written by hand. CheckedValue shows the
                                    // event's type, CheckedValueChanged writes the chosen radio
                                    // back into the model, and the expression names the bound
                                    // member for the component.
                                    fieldBody.OpenComponent<Blazorise.RadioGroup<EventType>>(32);
                                    fieldBody.AddAttribute(33, "Name", "EventType");
                                    fieldBody.AddAttribute(34, "CheckedValue", _editPauseForm.EventModel.Type);
                                    fieldBody.AddAttribute(35, "CheckedValueChanged",
                                        EventCallback.Factory.Create<EventType>(this, (EventType value) => _editPauseForm.EventModel.Type = value));
                                    fieldBody.AddAttribute(36, "CheckedValueExpression",
                                        (Expression<Func<EventType>>)(() => _editPauseForm.EventModel.Type));
                                    fieldBody.AddAttribute(37, "ChildContent", (RenderFragment)(group =>
                                    {
                                        // Three choices, each Radio carrying one EventType value
                                        // with its own icon and label.
                                        group.OpenComponent<Blazorise.Radio<EventType>>(38);
                                        group.AddAttribute(39, "Value", EventType.Pause);
                                        group.AddAttribute(40, "ChildContent", (RenderFragment)(radio =>
                                        {
                                            radio.OpenComponent<Blazorise.Icon>(41);
                                            radio.AddAttribute(42, "Name", Blazorise.Icons.FontAwesome.FontAwesomeIcons.Coffee);
                                            radio.CloseComponent();
                                            radio.AddContent(43, " Tauko");
                                        }));
                                        group.CloseComponent();

                                        group.OpenComponent<Blazorise.Radio<EventType>>(45);
                                        group.AddAttribute(46, "Value", EventType.Lunch);
                                        group.AddAttribute(47, "ChildContent", (RenderFragment)(radio =>
                                        {
                                            radio.OpenComponent<Blazorise.Icon>(48);
                                            radio.AddAttribute(49, "Name", Blazorise.Icons.FontAwesome.FontAwesomeIcons.Utensils);
                                            radio.CloseComponent();
                                            radio.AddContent(50, " Lounas");
                                        }));
                                        group.CloseComponent();

                                        group.OpenComponent<Blazorise.Radio<EventType>>(52);
                                        group.AddAttribute(53, "Value", EventType.Absence);
                                        group.AddAttribute(54, "ChildContent", (RenderFragment)(radio =>
                                        {
                                            radio.OpenComponent<Blazorise.Icon>(55);
                                            radio.AddAttribute(56, "Name", Blazorise.Icons.FontAwesome.FontAwesomeIcons.Ban);
                                            radio.CloseComponent();
                                            radio.AddContent(57, " Poissa");
                                        }));
                                        group.CloseComponent();
                                    }));
                                    fieldBody.CloseComponent();
                                }));
                                field.CloseComponent();
                            }));
                            form.CloseComponent();

                            form.OpenComponent<Blazorise.Field>(59);
                            form.AddAttribute(60, "Horizontal", true);
                            form.AddAttribute(61, "ChildContent", (RenderFragment)(field =>
                            {
                                field.OpenComponent<Blazorise.FieldLabel>(62);
                                field.AddAttribute(63, "ColumnSize", Blazorise.ColumnSize.Is3.OnTablet);
                                field.AddAttribute(64, "TextWeight", Blazorise.TextWeight.SemiBold);
                                field.AddAttribute(65, "ChildContent", (RenderFragment)(label =>
                                {
                                    label.AddContent(66, "Aika");
                                }));
                                field.CloseComponent();
                                field.OpenComponent<Blazorise.FieldBody>(68);
                                field.AddAttribute(69, "ColumnSize", Blazorise.ColumnSize.Is9.OnTablet);
                                field.AddAttribute(70, "ChildContent", (RenderFragment)(fieldBody =>
                                {
                                    // Start and end pickers share one input group, flanked by
                                    // buttons that snap to the earliest start and the latest end
                                    // of the instructor's shifts.
                                    fieldBody.OpenElement(71, "div");
                                    fieldBody.AddAttribute(72, "class", "input-group");

                                    fieldBody.OpenElement(73, "button");
                                    fieldBody.AddAttribute(74, "class", "input-group-prepend btn btn-light input-group-on-left");
                                    fieldBody.AddAttribute(75, "style", "border: 1px solid #ced4da;");
                                    fieldBody.AddAttribute(76, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SetToStartOfShift));
                                    // In HTML a button inside a form submits it by default.
                                    // Preventing the click default keeps the snap buttons from
                                    // submitting the EditForm and starting a save.
                                    fieldBody.AddEventPreventDefaultAttribute(77, "onclick", true);
                                    fieldBody.AddMarkupContent(78, "<i class=\"fas fa-step-backward\"></i>");
                                    fieldBody.CloseElement();

                                    // Edits the start through the StartTime text property.
                                    // EditPauseForm parses a changed value and combines it with
                                    // the event's current day.
                                    fieldBody.OpenComponent<TimePicker2>(80);
                                    fieldBody.AddAttribute(81, "class", "form-control form-control-sm");
                                    fieldBody.AddAttribute(82, "IsStart", true);
                                    fieldBody.AddAttribute(83, "IsEnd", true);
                                    fieldBody.AddAttribute(84, "Value", _editPauseForm.StartTime);
                                    fieldBody.AddAttribute(85, "ValueChanged",
                                        EventCallback.Factory.Create<string>(this, (string value) => _editPauseForm.StartTime = value));
                                    fieldBody.AddAttribute(86, "ValueExpression",
                                        (Expression<Func<string>>)(() => _editPauseForm.StartTime));
                                    fieldBody.CloseComponent();

                                    fieldBody.AddMarkupContent(88, "<div class=\"input-group-prepend input-group-append\"><div class=\"input-group-text\"><i class=\"fas fa-arrow-right\"></i></div></div>");

                                    // End picker. Its value is placed on the start's day, because
                                    // the EndTime setter uses Date, which comes from Start.
                                    fieldBody.OpenComponent<TimePicker2>(89);
                                    fieldBody.AddAttribute(90, "class", "form-control form-control-sm");
                                    fieldBody.AddAttribute(91, "IsStart", true);
                                    fieldBody.AddAttribute(92, "IsEnd", true);
                                    fieldBody.AddAttribute(93, "Value", _editPauseForm.EndTime);
                                    fieldBody.AddAttribute(94, "ValueChanged",
                                        EventCallback.Factory.Create<string>(this, (string value) => _editPauseForm.EndTime = value));
                                    fieldBody.AddAttribute(95, "ValueExpression",
                                        (Expression<Func<string>>)(() => _editPauseForm.EndTime));
                                    fieldBody.CloseComponent();

                                    fieldBody.OpenElement(97, "button");
                                    fieldBody.AddAttribute(98, "class", "input-group-append btn btn-light input-group-on-right");
                                    fieldBody.AddAttribute(99, "style", "border: 1px solid #ced4da;");
                                    fieldBody.AddAttribute(100, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SetToEndOfShift));
                                    fieldBody.AddEventPreventDefaultAttribute(101, "onclick", true);
                                    fieldBody.AddMarkupContent(102, "<i class=\"fas fa-step-forward\"></i>");
                                    fieldBody.CloseElement();

                                    fieldBody.CloseElement();
                                }));
                                field.CloseComponent();
                            }));
                            form.CloseComponent();

                            form.OpenComponent<Blazorise.Field>(104);
                            form.AddAttribute(105, "Horizontal", true);
                            form.AddAttribute(106, "ChildContent", (RenderFragment)(field =>
                            {
                                field.OpenComponent<Blazorise.FieldLabel>(107);
                                field.AddAttribute(108, "ColumnSize", Blazorise.ColumnSize.Is3.OnTablet);
                                field.AddAttribute(109, "TextWeight", Blazorise.TextWeight.SemiBold);
                                field.AddAttribute(110, "ChildContent", (RenderFragment)(label =>
                                {
                                    label.AddContent(111, "Opettaja");
                                }));
                                field.CloseComponent();
                                field.OpenComponent<Blazorise.FieldBody>(113);
                                field.AddAttribute(114, "ColumnSize", Blazorise.ColumnSize.Is9.OnTablet);
                                field.AddAttribute(115, "ChildContent", (RenderFragment)(fieldBody =>
                                {
                                    // Read-only: the instructor comes from the event in
                                    // SetEventModel and cannot be changed in this dialog.
                                    fieldBody.OpenComponent<Blazorise.TextEdit>(116);
                                    fieldBody.AddAttribute(117, "ReadOnly", true);
                                    fieldBody.AddAttribute(118, "Text", _editPauseForm.Instructor.ShortName);
                                    fieldBody.AddAttribute(119, "Class", "width-200");
                                    fieldBody.CloseComponent();
                                }));
                                field.CloseComponent();
                            }));
                            form.CloseComponent();

                            form.OpenComponent<Blazorise.Field>(121);
                            form.AddAttribute(122, "Horizontal", true);
                            form.AddAttribute(123, "ChildContent", (RenderFragment)(field =>
                            {
                                field.OpenComponent<Blazorise.FieldLabel>(124);
                                field.AddAttribute(125, "ColumnSize", Blazorise.ColumnSize.Is3.OnTablet);
                                field.AddAttribute(126, "TextWeight", Blazorise.TextWeight.SemiBold);
                                field.AddAttribute(127, "ChildContent", (RenderFragment)(label =>
                                {
                                    label.AddContent(128, "Kuvaus");
                                }));
                                field.CloseComponent();
                                field.OpenComponent<Blazorise.FieldBody>(130);
                                field.AddAttribute(131, "ColumnSize", Blazorise.ColumnSize.Is9.OnTablet);
                                field.AddAttribute(132, "ChildContent", (RenderFragment)(fieldBody =>
                                {
                                    // Description is bound both ways through Text and TextChanged,
                                    // the same pattern the other editable fields use.
                                    fieldBody.OpenComponent<Blazorise.MemoEdit>(133);
                                    fieldBody.AddAttribute(134, "Rows", 3);
                                    fieldBody.AddAttribute(135, "Text", _editPauseForm.EventModel.Description);
                                    fieldBody.AddAttribute(136, "TextChanged",
                                        EventCallback.Factory.Create<string>(this, (string value) => _editPauseForm.EventModel.Description = value));
                                    fieldBody.AddAttribute(137, "TextExpression",
                                        (Expression<Func<string>>)(() => _editPauseForm.EventModel.Description));
                                    fieldBody.CloseComponent();
                                }));
                                field.CloseComponent();
                            }));
                            form.CloseComponent();
                        }));
                        body.AddComponentReferenceCapture(138, value => _editForm = (EditForm)value);
                        body.CloseComponent();
                    }));
                    content.CloseComponent();

                    content.OpenComponent<Blazorise.ModalFooter>(140);
                    content.AddAttribute(141, "ChildContent", (RenderFragment)(footer =>
                    {
                        // Cancel hides the dialog without calling the service.
                        footer.OpenComponent<Blazorise.Button>(142);
                        footer.AddAttribute(143, "Color", Blazorise.Color.Secondary);
                        footer.AddAttribute(144, "Loading", _loading);
                        footer.AddAttribute(145, "Disabled", _loading);
                        footer.AddAttribute(146, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, CloseAsync));
                        footer.AddAttribute(147, "ChildContent", (RenderFragment)(button =>
                        {
                            button.AddContent(148, "Peruuta");
                        }));
                        footer.CloseComponent();

                        // The delete button appears only for events whose New flag is false. That
                        // flag decides it, not the Id that the title and the save path check.
                        if (!_editPauseForm.EventModel.New)
                        {
                            footer.OpenComponent<Blazorise.Button>(149);
                            footer.AddAttribute(150, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, ShowConfirming));
                            footer.AddAttribute(151, "Color", Blazorise.Color.Danger);
                            footer.AddAttribute(152, "Loading", _loading);
                            footer.AddAttribute(153, "Disabled", _loading);
                            footer.AddAttribute(154, "Margin", Blazorise.Margin.Is1.FromStart);
                            footer.AddAttribute(155, "ChildContent", (RenderFragment)(button =>
                            {
                                button.AddContent(156, "Poista");
                            }));
                            footer.CloseComponent();
                        }

                        footer.OpenComponent<Blazorise.Button>(157);
                        footer.AddAttribute(158, "Margin", Blazorise.Margin.Is1.FromStart);
                        // Save calls HandleValidSubmit directly on click, the same method a valid
                        // form submit reaches.
                        footer.AddAttribute(159, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, HandleValidSubmit));
                        footer.AddAttribute(160, "Color", Blazorise.Color.Primary);
                        footer.AddAttribute(161, "Loading", _loading);
                        footer.AddAttribute(162, "Disabled", _loading);
                        footer.AddAttribute(163, "ChildContent", (RenderFragment)(button =>
                        {
                            button.AddContent(164, "Tallenna");
                        }));
                        footer.CloseComponent();
                    }));
                    content.CloseComponent();

                    // Delete confirmation drawn inside the modal content. Visible follows
                    // _confirming and confirming runs DeleteEventAsync. VisibleChanged writes the
                    // overlay's own visibility back, so the flag stays in step when the overlay
                    // closes itself.
                    content.OpenComponent<ConfirmationOverlay>(166);
                    content.AddAttribute(167, "Visible", _confirming);
                    content.AddAttribute(168, "OnConfirmCallback", EventCallback.Factory.Create(this, DeleteEventAsync));
                    content.AddAttribute(169, "Body", (RenderFragment)(overlay =>
                    {
                        overlay.AddMarkupContent(170, "Oletko varma, että haluat poistaa tauon?");
                    }));
                    content.AddAttribute(172, "VisibleChanged", EventCallback.Factory.Create<bool>(this, visible => _confirming = visible));
                    content.CloseComponent();
                }));
                modal.CloseComponent();
            }));
            // Stores the Modal instance once it exists; OpenAsync and CloseAsync need this
            // reference.
            builder.AddComponentReferenceCapture(171, value => _modalRef = (Blazorise.Modal)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Form model behind the EditForm. It holds the event being edited and its resolved
        /// instructor, and exposes the event's start and end as HH:mm strings for the time pickers.
        /// Setting either time keeps the start's day and replaces only the time of day. Setting
        /// Date moves both to a new day and keeps their times.
        /// </summary>
        private class EditPauseForm
        {
            /// <summary>
            /// The list given at construction, used only to resolve the instructor when an event is
            /// loaded; it is null for the placeholder form created before initialization.
            /// </summary>
            private ICollection<InstructorModel> _instructors;
            public InstructorModel Instructor { get; set; } = new();
            public EventModel EventModel { get; set; } = new();

            public EditPauseForm(ICollection<InstructorModel> instructors)
            {
                _instructors = instructors;
            }

            public string EndTime
            {
                // Formats as two-digit 24-hour time, so an end at 9:05 in the evening reads 21:05.
                get => EventModel.End.ToString(@"HH\:mm");
                // Combines the text with the start's day, not the end's own day, so any date the
                // end had before is replaced.
                set => SetEnd(Date, value);
            }

            public string StartTime
            {
                get => EventModel.Start.ToString(@"HH\:mm");
                set => SetStart(Date, value);
            }

            /// <summary>
            /// The day of the start. Reading it is what ties both time setters to the start's date.
            /// </summary>
            public DateTime Date
            {
                get => EventModel.Start.Date;
                set
                {
                    // Reads the current times as text before moving them, so a 10:00–10:15 pause
                    // keeps 10:00 and 10:15 on the new day. SetStart does not change the EndTime
                    // text, so the two calls can run in either order.
                    SetStart(value, StartTime);
                    SetEnd(value, EndTime);
                }
            }

            private void SetStart(DateTime date, string value)
            {
                // Parses hours and minutes and adds them to date. With date at midnight and the
                // value 14:05, the start becomes that day at 14:05. Text that does not parse puts
                // the start at date itself, which is midnight when it comes from the Date getter.
                EventModel.Start = TimeSpan.TryParseExact(
                    value,
                    @"h\:mm",
                    CultureInfo.InvariantCulture,
                    out TimeSpan start
                ) ? date.Add(start) : date;
            }

            private void SetEnd(DateTime date, string value)
            {
                // Same parsing as SetStart. Text that does not parse puts the end at date itself.
                EventModel.End = TimeSpan.TryParseExact(
                    value,
                    @"h\:mm",
                    CultureInfo.InvariantCulture,
                    out TimeSpan end
                ) ? date.Add(end) : date;
            }

            public void SetEventModel(EventModel eventModel)
            {
                // The caller's object is kept by reference, so the dialog's bindings write edits
                // straight into it as the user types, and Cancel does not undo them.
                EventModel = eventModel;
                // Single throws unless exactly one loaded instructor has the event's InstructorId,
                // so an event with a missing or ambiguous instructor cannot be loaded.
                Instructor = _instructors.Single(x => x.Id == eventModel.InstructorId);
            }
        }
    }
}
