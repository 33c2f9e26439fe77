/*
 * Renders a Blazorise modal for viewing and editing one event, building its whole tree in C# with
 * RenderTreeBuilder instead of Razor markup. On initialization it loads tenant settings, lesson
 * pricings and instructors, and seeds a default form. A parent later calls OpenAsync with an
 * EventModel, which is mapped into _editEventForm, the single model that every field binding reads
 * and writes. Save, delete, copy and cut go through IEventService. Saves and deletes are reported
 * to the parent through OnEventChangedCallback before the modal hides. Validation runs on the
 * EditContext of the EditForm captured during rendering, so handlers that revalidate need the body
 * to have rendered at least once.
 */
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;
using Microsoft.JSInterop;
using AutoMapper;
using FluentValidation;
using Blazored.FluentValidation;
using BelriDex.Shared.Enums;
using BelriDex.Shared.Extensions;
using BelriDex.Shared.Models.Event;
using BelriDex.Shared.Models.Settings;
using BelriDex.Shared.Models.User;
using BelriDex.Client.Services;
using BelriDex.Client.Shared.Components;
using Microsoft.AspNetCore.Components;
using Blazorise;
using Blazorise.Icons.FontAwesome;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Linq;

namespace BelriDex.Client.Pages.Event.Components
{
    /// <summary>
    /// Parents hold a reference to this component and drive it through OpenAsync. All other
    /// interaction comes from controls rendered inside the modal.
    /// </summary>
    public class EventModal : ComponentBase
    {
        /// <summary>
        /// Injected properties are set by the container before OnInitializedAsync runs, and null!
        /// only silences nullable warnings until then.
        /// </summary>
        [Inject] private IAppDataService AppDataService { get; set; } = null!;
        [Inject] private IInstructorService InstructorService { get; set; } = null!;
        [Inject] private IEventService EventService { get; set; } = null!;
        [Inject] private ILogger<EventModal> Logger { get; set; } = null!;
        [Inject] private IJSRuntime JS { get; set; } = null!;
        [Inject] private IMapper Mapper { get; set; } = null!;
        
        /// <summary>
        /// Replaced as a whole in OnInitializedAsync and OpenAsync. Binding lambdas read this field
        /// when they run, so the next render picks up the new instance.
        /// </summary>
        private EditEventForm _editEventForm = new();
        /// <summary>
        /// Assigned by the reference capture in BuildRenderTree, so it stays null until the first
        /// render. OpenAsync, CloseAsync and the save and delete paths dereference it.
        /// </summary>
        private Modal _modalRef = null!;
        /// <summary>
        /// Captured in RenderBody. ReValidate and HandleValidSubmit go through its EditContext, so
        /// they require the body to have rendered.
        /// </summary>
        private EditForm _editForm = null!;
        private EditContext _editContext = new(new EditEventForm());
        
        /// <summary>
        /// Awaited with a null-forgiving operator in OnInitializedAsync, so the component expects
        /// an ancestor that cascades authentication state.
        /// </summary>
        [CascadingParameter] private Task<AuthenticationState>? AuthenticationStateTask { get; set; }
        
        /// <summary>
        /// Read once at initialization and not refreshed. Later it decides whether the
        /// request-bonus switch is enabled for an existing event.
        /// </summary>
        private bool _isAdmin = false;
        
        /// <summary>
        /// Loaded once at initialization. InstructorName looks up the short name here by the form's
        /// InstructorId.
        /// </summary>
        private ICollection<InstructorModel> _instructors = new List<InstructorModel>();
        /// <summary>
        /// Feeds the pricing select and is copied into the form's LessonPricingModels on each
        /// OpenAsync.
        /// </summary>
        private ICollection<LessonPricingModel> _lessonPricings = new List<LessonPricingModel>();
        /// <summary>
        /// Its flags decide which optional fields appear, and it is also passed to the hidden
        /// receipt.
        /// </summary>
        private TenantSettingModel _tenantSettingModel = new();
        
        /// <summary>
        /// Receives the saved or deleted event together with its change type. Copy and cut do not
        /// invoke it.
        /// </summary>
        [Parameter] public EventCallback<EventChangedArgs> OnEventChangedCallback { get; set; }

        /// <summary>
        /// While true, the footer buttons show a spinner and are disabled. It is set around
        /// initialization, save and delete.
        /// </summary>
        private bool _loading;
        /// <summary>
        /// Drives the delete ConfirmationOverlay. OpenAsync and a successful delete reset it, and
        /// the overlay writes it back through VisibleChanged.
        /// </summary>
        private bool _confirming;

        /// <summary>
        /// Id 0 marks an unsaved event and gets a prefix. For example, Id 0 and Abbreviation "AB"
        /// give "UUSI: AB", while Id 42 gives just "AB".
        /// </summary>
        private string _modalTitle => _editEventForm.Id != 0 ? _editEventForm.Abbreviation : $"UUSI: {_editEventForm.Abbreviation}";

        /// <summary>
        /// One flag disables both ways of adding a participant: the copy-customer button and the
        /// add button.
        /// </summary>
        private bool _isAddButtonDisabled => _editEventForm.IsEventFull();

        /// <summary>
        /// Yields null when no instructor matches the id, leaving the read-only field empty.
        /// SingleOrDefault throws if more than one instructor shares the id.
        /// </summary>
        private string InstructorName => _instructors.SingleOrDefault(i => i.Id == _editEventForm.InstructorId)?.ShortName;
        
        /// <summary>
        /// Serves as the DOM id of the hidden receipt and, with a "#" prefix, as the selector sent
        /// to JavaScript. Id 42 gives "event-receipt-42".
        /// </summary>
        private string EventReceiptId => $"event-receipt-{_editEventForm.Id}";

        /// <summary>
        /// Paired with BodyColumnSize so each breakpoint fills twelve columns: 2+10 on widescreen,
        /// 3+9 on desktop and 4+8 on tablet.
        /// </summary>
        private static IFluentColumn LabelColumnSize => ColumnSize.Is2.OnWidescreen.Is3.OnDesktop.Is4.OnTablet;

        private static IFluentColumn BodyColumnSize => ColumnSize.Is10.OnWidescreen.Is9.OnDesktop.Is8.OnTablet;
        
        /// <summary>
        /// The loads run one after another, and the defaults are built only after the pricings
        /// arrive.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            _loading = true;
            var user = (await AuthenticationStateTask!).User;
            _isAdmin = user.IsInRole("Administrator");
            _tenantSettingModel = await AppDataService.GetTenantSettingAsync();
            _lessonPricings = await AppDataService.GetLessonPricingsAsync();
            _instructors = await InstructorService.GetInstructorsAsync();

            // The form starts on the first loaded pricing, or on LessonPricingModel.Default when
            // the list is empty, so a fresh form has a pricing before any event is opened.
            _editEventForm = new EditEventForm
            {
                LessonPricing = _lessonPricings.Any() ? _lessonPricings.First() : LessonPricingModel.Default,
            };

            // New forms default to a reservation. OpenAsync overwrites this with the mapped
            // event's type.
            _editEventForm.Type = EventType.Reservation;

            _loading = false;
        }

        /// <summary>
        /// Only shows the overlay. The deletion itself runs when the overlay confirms and calls
        /// DeleteEventAsync.
        /// </summary>
        private void ShowConfirming()
        {
            _confirming = true;
        }

        /// <summary>
        /// Returns a completed task so it fits the EventCallback&lt;int&gt; factory overload used
        /// by the pricing select.
        /// </summary>
        private Task OnLessonPricingChanged(int value)
        {
            // Writes through the wrapper property, which is the same property the select reads as
            // its SelectedValue.
            _editEventForm.LessonPricingIdWrap = value;
            
            // Revalidates the whole form so messages that depend on the chosen pricing update at
            // once instead of waiting for a save.
            ReValidate();
            
            return Task.CompletedTask;
        }

        /// <summary>
        /// Runs every validator registered on the EditContext, including the FluentValidation one
        /// added in RenderFormFields, and refreshes all messages.
        /// </summary>
        private void ReValidate()
        {
            _editForm.EditContext!.Validate();
        }

        /// <summary>
        /// Call only after the component has rendered, because both _modalRef and the pricing list
        /// must already be in place.
        /// </summary>
        public async Task OpenAsync(EventModel eventModel)
        {
            // Mapping produces a new form instance. When EditForm sees the new Model on the next
            // render it builds a fresh EditContext, which drops old validation messages.
            _editEventForm = Mapper.Map<EventModel, EditEventForm>(eventModel);
            _confirming = false;
            // The form gets its own list copy of the loaded pricings.
            _editEventForm.LessonPricingModels = _lessonPricings.ToList();
            // Resolves the pricing object by id. It is null when no loaded pricing has that id,
            // for example one removed after the list was fetched.
            _editEventForm.LessonPricing = _lessonPricings.SingleOrDefault(x => x.Id == _editEventForm.LessonPricingId);
            await _modalRef.Show();
            // Forces a render so the modal shows the newly mapped form rather than the previous
            // one.
            StateHasChanged();
        }

        /// <summary>
        /// Only hides the modal. Unsaved edits stay in _editEventForm until the next OpenAsync
        /// replaces it.
        /// </summary>
        private async Task CloseAsync()
        {
            await _modalRef.Hide();
        }

        /// <summary>
        /// Reached both from EditForm's OnValidSubmit and from the footer save button. That button
        /// sits in ModalFooter outside the EditForm, so validation is run explicitly here.
        /// </summary>
        public async Task HandleValidSubmit()
        {
            var formIsValid = _editForm.EditContext!.Validate();

            if (formIsValid)
            {
                _loading = true;
                    
                // Decided from the form before the service call. An Id of 0 means add, and any
                // other Id means update.
                var changeType = _editEventForm.Id == 0
                    ? EventChangeType.Add
                    : EventChangeType.Update;

                // A null result is taken as failure. The callback is skipped and the modal stays
                // open with the user's edits.
                var updatedEvent = await EventService.UpsertEventAsync(_editEventForm);

                if (updatedEvent is not null)
                {
                    await OnEventChangedCallback.InvokeAsync(new EventChangedArgs(updatedEvent, changeType));
                    await _modalRef.Hide();
                }

                // Reset whether or not the save succeeded, so the buttons become usable again.
                _loading = false;
            }
        }

        /// <summary>
        /// Triggered only through the confirmation overlay.
        /// </summary>
        public async Task DeleteEventAsync()
        {
            _loading = true;
            
            // Mapped before deleting so the parent receives the event as it was shown in the form.
            var eventModel = Mapper.Map<EditEventForm, EventModel>(_editEventForm);

            // Only the id is sent. On failure nothing is reported, and the modal and overlay stay
            // as they are.
            var success = await EventService.DeleteEvent(_editEventForm.Id);

            if (success)
            {
                await OnEventChangedCallback.InvokeAsync(new EventChangedArgs(eventModel, EventChangeType.Delete));
                await _modalRef.Hide();
                // Cleared after hiding so reopening the modal does not show the overlay again.
                _confirming = false;
            }

            _loading = false;
        }

        /// <summary>
        /// Public so a parent can add rows as well. Each change revalidates so rules on the
        /// participant list are checked at once.
        /// </summary>
        public void AddParticipant()
        {
            _editEventForm.AddParticipant();
            
            ReValidate();
        }
        
        /// <summary>
        /// Called from the row's remove button, which captures this participant object.
        /// </summary>
        public void RemoveParticipant(ParticipantModel pm)
        {
            _editEventForm.RemoveParticipant(pm);
            
            ReValidate();
        }

        /// <summary>
        /// Builds a participant from the customer name and phone. Its EventId is the form Id, which
        /// is 0 while the event is unsaved.
        /// </summary>
        private void CopyToParticipants()
        {
            _editEventForm.AddParticipant(new ParticipantModel
            {
                Name = _editEventForm.CustomerName,
                Phone = _editEventForm.CustomerPhone,
                EventId = _editEventForm.Id
            });
            
            ReValidate();
        }

        /// <summary>
        /// Passes the whole form to the service and hides the modal. The parent is not notified and
        /// _loading is not set.
        /// </summary>
        private async Task CopyAsync()
        {
            await EventService.CopyEventAsync(_editEventForm);
            
            await _modalRef.Hide();
        }
        
        /// <summary>
        /// Same flow as CopyAsync, but through the service's cut operation.
        /// </summary>
        private async Task CutAsync()
        {
            await EventService.CutEventAsync(_editEventForm);
            
            await _modalRef.Hide();
        }

        /// <summary>
        /// Invokes a page-level JavaScript function "printComponent" with a selector such as
        /// "#event-receipt-42". It targets the hidden EventReceipt that RenderModalContent always
        /// renders.
        /// </summary>
        private async Task PrintReceiptAsync()
        {
            await JS.InvokeVoidAsync("printComponent", "#" + EventReceiptId);
        }

        /// <summary>
        /// The root is a single Modal whose content is built lazily by RenderModalContent.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Modal>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)RenderModalContent);
            // Runs after each render and reassigns _modalRef. OpenAsync and the hide calls use
            // that reference.
            builder.AddComponentReferenceCapture(2, modal => _modalRef = (Modal)modal);
            builder.CloseComponent();
        }

        /// <summary>
        /// Lays out header, body and footer in order, then the confirmation overlay and the hidden
        /// receipt.
        /// </summary>
        private void RenderModalContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ModalContent>(0);
            builder.AddAttribute(1, "Size", ModalSize.ExtraLarge);
            builder.AddAttribute(2, "Style", "position: relative");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<ModalHeader>(4);
                content.AddAttribute(5, "ChildContent", (RenderFragment)RenderHeader);
                content.CloseComponent();

                content.OpenComponent<ModalBody>(6);
                content.AddAttribute(7, "ChildContent", (RenderFragment)RenderBody);
                content.CloseComponent();

                content.OpenComponent<ModalFooter>(8);
                content.AddAttribute(9, "Flex", Flex.JustifyContent.Between);
                content.AddAttribute(10, "ChildContent", (RenderFragment)RenderFooter);
                content.CloseComponent();

                content.OpenComponent<ConfirmationOverlay>(11);
                content.AddAttribute(12, "Visible", _confirming);
                // Confirming calls DeleteEventAsync. Cancelling goes through VisibleChanged below,
                // which clears _confirming.
                content.AddAttribute(13, "OnConfirmCallback", EventCallback.Factory.Create(this, DeleteEventAsync));
                content.AddAttribute(14, "Body", TextContent("Oletko varma, että haluat poistaa varauksen?"));
                content.AddAttribute(22, "VisibleChanged", EventCallback.Factory.Create<bool>(this, visible => _confirming = visible));
                content.CloseComponent();

                // The receipt is always in the DOM but hidden, so printComponent can find it by id
                // whenever the receipt button is clicked.
                content.OpenComponent<Div>(15);
                content.AddAttribute(16, "Style", "display: none");
                content.AddAttribute(17, "ChildContent", (RenderFragment)(hidden =>
                {
                    hidden.OpenComponent<EventReceipt>(18);
                    // Receives the form itself, so the printed receipt reflects unsaved edits as
                    // well as saved values.
                    hidden.AddAttribute(19, "EventModel", _editEventForm);
                    hidden.AddAttribute(20, "EventReceiptId", EventReceiptId);
                    hidden.AddAttribute(21, "TenantSettingModel", _tenantSettingModel);
                    hidden.CloseComponent();
                }));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Shows the event icon for the current form next to the computed title, plus a close
        /// button.
        /// </summary>
        private void RenderHeader(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ModalTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(title =>
            {
                title.OpenComponent<EventIcon>(2);
                title.AddAttribute(3, "EventModel", _editEventForm);
                title.AddAttribute(4, "Size", IconSize.Large);
                title.CloseComponent();
                title.OpenElement(5, "span");
                title.AddAttribute(6, "class", "ml-1");
                title.AddContent(7, _modalTitle);
                title.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<CloseButton>(8);
            builder.CloseComponent();
        }

        /// <summary>
        /// EditForm receives the form as Model and owns the EditContext that validation uses.
        /// </summary>
        private void RenderBody(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditForm>(0);
            builder.AddAttribute(1, "Model", _editEventForm);
            builder.AddAttribute(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleValidSubmit));
            // The EditContext argument is ignored because the fields bind directly to
            // _editEventForm.
            builder.AddAttribute(3, "ChildContent", (RenderFragment<EditContext>)(context => RenderFormFields));
            // Captured so ReValidate and HandleValidSubmit can reach the EditContext from outside
            // the form.
            builder.AddComponentReferenceCapture(4, form => _editForm = (EditForm)form);
            builder.CloseComponent();
        }

        /// <summary>
        /// Each field gets its own region number from 1 to 11. Conditional fields keep their
        /// numbers even when hidden, so the diff stays aligned when they appear.
        /// </summary>
        private void RenderFormFields(RenderTreeBuilder builder)
        {
            // Registers FluentValidation with the surrounding EditContext. All validation messages
            // in this form come from it.
            builder.OpenComponent<FluentValidationValidator>(0);
            builder.CloseComponent();

            RenderField(builder, 1, "Laji", field =>
            {
                field.OpenComponent<TextEdit>(0);
                field.AddAttribute(1, "ReadOnly", true);
                // Read-only display of the discipline's display name, not an editable binding.
                field.AddAttribute(2, "Text", _editEventForm.Discipline.GetDisplayName());
                field.AddAttribute(3, "Class", "width-200");
                field.AddAttribute(4, "Size", Size.Small);
                field.CloseComponent();
            });

            // Start time is bound through TimePicker2. The end time is a plain read-only input
            // that only changes when the form re-renders with a new EndTime.
            RenderField(builder, 2, "Aika", field =>
            {
                field.OpenElement(0, "div");
                field.AddAttribute(1, "class", "input-group");
                field.OpenComponent<TimePicker2>(2);
                field.AddAttribute(3, "class", "form-control form-control-sm");
                field.AddAttribute(4, "IsStart", true);
                field.AddAttribute(5, "Value", _editEventForm.StartTime);
                field.AddAttribute(6, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _editEventForm.StartTime = value));
                field.AddAttribute(7, "ValueExpression", (Expression<Func<string>>)(() => _editEventForm.StartTime));
                field.CloseComponent();
                field.AddMarkupContent(8, "<div class=\"input-group-prepend input-group-append\"><div class=\"input-group-text\"><i class=\"fas fa-arrow-right\"></i></div></div>");
                field.OpenElement(9, "input");
                field.AddAttribute(10, "type", "text");
                field.AddAttribute(11, "class", "form-control form-control-sm");
                field.AddAttribute(12, "value", _editEventForm.EndTime);
                field.AddAttribute(13, "readonly");
                field.AddAttribute(14, "style", "width: 94px !important; text-align: center; flex: none");
                field.CloseElement();
                field.CloseElement();
            });

            RenderField(builder, 3, "Opettaja", field =>
            {
                field.OpenComponent<TextEdit>(0);
                field.AddAttribute(1, "ReadOnly", true);
                // Read-only display of the instructor's short name, empty when the instructor
                // lookup fails.
                field.AddAttribute(2, "Text", InstructorName);
                field.AddAttribute(3, "Class", "width-200");
                field.AddAttribute(4, "Size", Size.Small);
                field.CloseComponent();
            });

            // Offers the default pricings first and the others after them. Each loop reuses one
            // sequence number for its items, which is acceptable for output built in a loop.
            RenderField(builder, 4, "Opetusmuoto ja kesto", field =>
            {
                field.OpenComponent<Select<int>>(0);
                // Bound to LessonPricingIdWrap, and changes go through OnLessonPricingChanged so
                // the form is revalidated.
                field.AddAttribute(1, "SelectedValue", _editEventForm.LessonPricingIdWrap);
                field.AddAttribute(2, "SelectedValueChanged", EventCallback.Factory.Create<int>(this, OnLessonPricingChanged));
                field.AddAttribute(3, "Class", "width-200");
                field.AddAttribute(4, "Size", Size.Small);
                field.AddAttribute(5, "ChildContent", (RenderFragment)(items =>
                {
                    foreach (var lessonPricing in _lessonPricings.Where(x => x.IsDefault))
                    {
                        RenderSelectItem(items, 0, lessonPricing.Id, LessonPricingContent(lessonPricing));
                    }

                    foreach (var lessonPricing in _lessonPricings.Where(x => !x.IsDefault))
                    {
                        RenderSelectItem(items, 1, lessonPricing.Id, LessonPricingContent(lessonPricing));
                    }
                }));
                field.CloseComponent();
            });

            // Shown only when the tenant enables language selection, with three fixed language
            // options.
            if (_tenantSettingModel.EnableLanguageSelection)
            {
                RenderField(builder, 5, "Opetuskieli", field =>
                {
                    field.OpenComponent<Select<LanguageType>>(0);
                    field.AddAttribute(1, "Class", "width-200");
                    field.AddAttribute(2, "Size", Size.Small);
                    field.AddAttribute(3, "SelectedValue", _editEventForm.Language);
                    field.AddAttribute(4, "SelectedValueChanged", EventCallback.Factory.Create<LanguageType>(this, value => _editEventForm.Language = value));
                    field.AddAttribute(5, "SelectedValueExpression", (Expression<Func<LanguageType>>)(() => _editEventForm.Language));
                    field.AddAttribute(6, "ChildContent", (RenderFragment)(items =>
                    {
                        RenderSelectItem(items, 0, LanguageType.Finnish, DisplayNameContent(LanguageType.Finnish));
                        RenderSelectItem(items, 1, LanguageType.English, DisplayNameContent(LanguageType.English));
                        RenderSelectItem(items, 2, LanguageType.Swedish, DisplayNameContent(LanguageType.Swedish));
                    }));
                    field.CloseComponent();

                    // The language-bonus switch needs the tenant flag and also the Administrator
                    // role, which AuthorizeView checks for the current user.
                    if (_tenantSettingModel.EnableLanguageBonus)
                    {
                        field.OpenComponent<AuthorizeView>(7);
                        field.AddAttribute(8, "Roles", "Administrator");
                        // No size is passed and the switch is never disabled, since AuthorizeView
                        // has already limited who sees it.
                        field.AddAttribute(9, "ChildContent", (RenderFragment<AuthenticationState>)(auth => authorized =>
                            RenderSwitch(authorized, 0, null, false, _editEventForm.HasLanguageBonus,
                                value => _editEventForm.HasLanguageBonus = value,
                                () => _editEventForm.HasLanguageBonus, "Kielibonus")));
                        field.CloseComponent();
                    }
                });
            }

            RenderField(builder, 6, "Hinta", field =>
            {
                field.OpenComponent<Addons>(0);
                field.AddAttribute(1, "Size", Size.Small);
                field.AddAttribute(2, "Margin", Margin.Is1.FromBottom);
                field.AddAttribute(3, "ChildContent", (RenderFragment)RenderPriceAddons);
                field.CloseComponent();

                // Only tenants that enable request bonuses see this switch.
                if (_tenantSettingModel.EnableRequestBonus)
                {
                    field.OpenElement(4, "div");
                    // Disabled unless the event is new or the user is an administrator. For an
                    // existing event and a non-admin user, !(false || false) gives true, so the
                    // switch is disabled.
                    RenderSwitch(field, 5, Size.Medium, !(_editEventForm.New || _isAdmin), _editEventForm.HasBonus,
                        value => _editEventForm.HasBonus = value,
                        () => _editEventForm.HasBonus, "Kysytty / itse myyty tunti");
                    field.CloseElement();
                }
            });

            // Toggling IsPaid re-renders the form, which shows or hides the payment-method field
            // below and the receipt button in the footer.
            RenderField(builder, 7, "Maksettu", field =>
                RenderSwitch(field, 0, Size.Medium, false, _editEventForm.IsPaid,
                    value => _editEventForm.IsPaid = value,
                    () => _editEventForm.IsPaid, "Kyllä"));

            // Needs both the tenant flag and a paid event.
            if (_tenantSettingModel.PaymentMethodsEnabled && _editEventForm.IsPaid)
            {
                RenderField(builder, 8, "Maksutapa", field =>
                {
                    field.OpenComponent<Select<string>>(0);
                    field.AddAttribute(1, "Class", "width-200");
                    field.AddAttribute(2, "Size", Size.Small);
                    field.AddAttribute(3, "SelectedValue", _editEventForm.PaymentMethod);
                    field.AddAttribute(4, "SelectedValueChanged", EventCallback.Factory.Create<string>(this, value => _editEventForm.PaymentMethod = value));
                    field.AddAttribute(5, "SelectedValueExpression", (Expression<Func<string>>)(() => _editEventForm.PaymentMethod));
                    field.AddAttribute(6, "ChildContent", (RenderFragment)(items =>
                    {
                        // An empty-string first option serves as the "Valitse" placeholder, and
                        // the listed methods follow.
                        RenderSelectItem(items, 0, string.Empty, TextContent("Valitse"));

                        foreach (var item in _tenantSettingModel.PaymentMethodsItems)
                        {
                            RenderSelectItem(items, 1, item, TextContent(item));
                        }
                    }));
                    field.CloseComponent();

                    // Shows any message the validator records for PaymentMethod.
                    RenderValidationMessage(field, 7, () => _editEventForm.PaymentMethod);
                });
            }

            RenderField(builder, 9, "Kommentti", field =>
            {
                field.OpenComponent<MemoEdit>(0);
                field.AddAttribute(1, "Rows", 3);
                field.AddAttribute(2, "Text", _editEventForm.Description);
                field.AddAttribute(3, "TextChanged", EventCallback.Factory.Create<string>(this, value => _editEventForm.Description = value));
                field.AddAttribute(4, "TextExpression", (Expression<Func<string>>)(() => _editEventForm.Description));
                field.CloseComponent();
            });

            // Name, phone and email each get their own validation message, with a button that
            // copies the customer into the participant list.
            RenderField(builder, 10, "Asiakas / huoltaja", field =>
            {
                field.OpenElement(0, "div");
                field.AddAttribute(1, "class", "d-flex justify-content-between align-content-center flex-wrap");

                RenderCustomerInput(field, 2, "Nimi", "form-control form-control-sm width-200 mr-1 mb-02",
                    _editEventForm.CustomerName, value => _editEventForm.CustomerName = value, () => _editEventForm.CustomerName);
                RenderCustomerInput(field, 3, "Puhelin", "form-control form-control-sm width-150 mr-1 mb-02",
                    _editEventForm.CustomerPhone, value => _editEventForm.CustomerPhone = value, () => _editEventForm.CustomerPhone);
                RenderCustomerInput(field, 4, "Sähköposti", "form-control form-control-sm width-200 mr-2 mb-02",
                    _editEventForm.CustomerEmail, value => _editEventForm.CustomerEmail = value, () => _editEventForm.CustomerEmail);

                field.OpenComponent<Button>(5);
                field.AddAttribute(6, "Size", Size.Small);
                field.AddAttribute(7, "Color", Color.Primary);
                field.AddAttribute(8, "Margin", Margin.IsAuto.FromEnd);
                field.AddAttribute(9, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, CopyToParticipants));
                // Disabled when the event is full, the same rule that governs the add button
                // below.
                field.AddAttribute(10, "Disabled", _isAddButtonDisabled);
                field.AddAttribute(11, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<Icon>(12);
                    content.AddAttribute(13, "Name", FontAwesomeIcons.Copy);
                    content.CloseComponent();
                    content.AddContent(14, " Kopioi oppilaaksi");
                }));
                field.CloseComponent();

                field.CloseElement();
            });

            RenderField(builder, 11, "Oppilaat / osallistujat", field =>
            {
                // Indexes are counted over the whole list, deleted entries included. So with [A
                // (deleted), B], B renders with index 1 and radio ids "adult_1" and "child_1", and
                // ids stay unique.
                foreach (var item in _editEventForm.Participants.Select((participant, index) => new { Participant = participant, Index = index }))
                {
                    // Entries flagged Deleted stay in the list but are not rendered.
                    if (!item.Participant.Deleted)
                    {
                        RenderParticipant(field, 0, item.Participant, item.Index);
                    }
                }

                // A plain HTML button inside the EditForm defaults to submitting it, so the click
                // prevents the default and only adds a row.
                field.OpenElement(1, "div");
                field.AddAttribute(2, "class", "mt-1");
                field.OpenElement(3, "button");
                field.AddAttribute(4, "class", "btn btn-sm btn-primary");
                field.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddParticipant));
                field.AddEventPreventDefaultAttribute(6, "onclick", true);
                field.AddAttribute(7, "disabled", _isAddButtonDisabled);
                field.AddMarkupContent(8, "<i class=\"fas fa-user-plus mr-1\"></i>Lisää");
                field.CloseElement();
                field.CloseElement();

                // Shows messages the validator attaches to the Participants collection as a whole.
                RenderValidationMessage(field, 9, () => _editEventForm.Participants);
            });
        }

        /// <summary>
        /// Renders the price input, a fixed label, and an override switch visible to users in
        /// either the Instructor or the Administrator role.
        /// </summary>
        private void RenderPriceAddons(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Addon>(0);
            builder.AddAttribute(1, "AddonType", AddonType.Body);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(body =>
            {
                body.OpenComponent<NumericEdit<decimal>>(3);
                body.AddAttribute(4, "Class", "width-100");
                body.AddAttribute(5, "Value", _editEventForm.Price);
                // Price is edited directly on the form. The override switch next to it is a
                // separate flag, OverridePriceWrapper.
                body.AddAttribute(6, "ValueChanged", EventCallback.Factory.Create<decimal>(this, value => _editEventForm.Price = value));
                body.AddAttribute(7, "ValueExpression", (Expression<Func<decimal>>)(() => _editEventForm.Price));
                body.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<Addon>(8);
            builder.AddAttribute(9, "AddonType", AddonType.End);
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(end =>
            {
                end.OpenComponent<AddonLabel>(11);
                end.AddAttribute(12, "ChildContent", TextContent("€ sis. alv 24%"));
                end.CloseComponent();

                end.OpenComponent<AuthorizeView>(13);
                end.AddAttribute(14, "Roles", "Instructor,Administrator");
                // The AuthenticationState argument is unused, and only the role match decides
                // whether the switch appears.
                end.AddAttribute(15, "ChildContent", (RenderFragment<AuthenticationState>)(auth => authorized =>
                {
                    authorized.OpenComponent<AddonLabel>(16);
                    authorized.AddAttribute(17, "ChildContent", (RenderFragment)(label =>
                        RenderSwitch(label, 0, Size.Small, false, _editEventForm.OverridePriceWrapper,
                            value => _editEventForm.OverridePriceWrapper = value,
                            () => _editEventForm.OverridePriceWrapper, "Muu hinta")));
                    authorized.CloseComponent();
                }));
                end.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// The region lets all participant rows reuse the same inner sequences. participantIndex is
        /// the list index and is used only to keep element ids unique.
        /// </summary>
        private void RenderParticipant(RenderTreeBuilder builder, int sequence, ParticipantModel participant, int participantIndex)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex justify-content-between align-content-center flex-wrap mb-1");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "d-flex");
            builder.AddMarkupContent(4, "<label class=\"col-form-label-sm col-form-label label-xs mr-1\">Nimi</label>");
            builder.OpenComponent<InputText>(5);
            builder.AddAttribute(6, "class", "form-control-sm form-control width-200 mr-1 mb-02");
            builder.AddAttribute(7, "Value", participant.Name);
            builder.AddAttribute(8, "ValueChanged", EventCallback.Factory.Create<string>(this, value => participant.Name = value));
            builder.AddAttribute(9, "ValueExpression", (Expression<Func<string>>)(() => participant.Name));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "d-flex");
            builder.AddMarkupContent(12, "<label class=\"col-form-label-sm col-form-label label-xs mr-1\">Puhelin</label>");
            builder.OpenComponent<InputText>(13);
            builder.AddAttribute(14, "class", "form-control-sm form-control width-150 mr-1 mb-02");
            builder.AddAttribute(15, "Value", participant.Phone);
            builder.AddAttribute(16, "ValueChanged", EventCallback.Factory.Create<string>(this, value => participant.Phone = value));
            builder.AddAttribute(17, "ValueExpression", (Expression<Func<string>>)(() => participant.Phone));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "d-flex");
            builder.OpenComponent<InputRadioGroup<string>>(20);
            // The radio group binds the string IsAdult with values "Adult" or "Child". The age
            // field below is keyed on the separate Adult property.
            builder.AddAttribute(21, "Value", participant.IsAdult);
            builder.AddAttribute(22, "ValueChanged", EventCallback.Factory.Create<string>(this, value => participant.IsAdult = value));
            builder.AddAttribute(23, "ValueExpression", (Expression<Func<string>>)(() => participant.IsAdult));
            builder.AddAttribute(24, "ChildContent", (RenderFragment)(radios =>
            {
                RenderRadio(radios, 0, "Adult", "adult_" + participantIndex, "Aikuinen");
                RenderRadio(radios, 1, "Child", "child_" + participantIndex, "Lapsi");
            }));
            builder.CloseComponent();
            builder.CloseElement();

            // Children get an age input. Adults get an empty div of the same width class, so the
            // remove button stays in the same column.
            if (!participant.Adult)
            {
                builder.OpenElement(25, "div");
                builder.AddAttribute(26, "class", "d-flex width-100");
                builder.AddMarkupContent(27, "<label class=\"col-form-label-sm col-form-label label-xs mr-1\">Ikä</label>");
                builder.OpenComponent<InputNumber<int?>>(28);
                builder.AddAttribute(29, "class", "form-control-sm form-control width-75");
                builder.AddAttribute(30, "Value", participant.Age);
                // Age is nullable, so clearing the input stores null rather than 0.
                builder.AddAttribute(31, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => participant.Age = value));
                builder.AddAttribute(32, "ValueExpression", (Expression<Func<int?>>)(() => participant.Age));
                builder.CloseComponent();
                builder.CloseElement();
            }
            else
            {
                builder.AddMarkupContent(33, "<div class=\"d-flex width-100\"></div>");
            }

            // This button also sits inside the EditForm, so preventDefault stops the click from
            // submitting the form.
            builder.OpenElement(34, "button");
            builder.AddAttribute(35, "class", "btn btn-danger btn-sm mr-auto");
            // The lambda captures this row's participant object, not its index, so the right entry
            // is removed even if the list shifts.
            builder.AddAttribute(36, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveParticipant(participant)));
            builder.AddEventPreventDefaultAttribute(37, "onclick", true);
            builder.AddContent(38, "Poista");
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// The left side holds cancel and, for saved events, delete. The right side holds receipt,
        /// copy and cut for saved events, and save is always shown.
        /// </summary>
        private void RenderFooter(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Div>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(left =>
            {
                left.OpenComponent<Button>(2);
                left.AddAttribute(3, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, CloseAsync));
                left.AddAttribute(4, "Color", Color.Secondary);
                left.AddAttribute(5, "Loading", _loading);
                left.AddAttribute(6, "Disabled", _loading);
                left.AddAttribute(7, "ChildContent", TextContent("Peruuta"));
                left.CloseComponent();

                // Delete appears only for events that are not new, and it only opens the
                // confirmation overlay.
                if (!_editEventForm.New)
                {
                    left.OpenComponent<Button>(8);
                    left.AddAttribute(9, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, ShowConfirming));
                    left.AddAttribute(10, "Color", Color.Danger);
                    left.AddAttribute(11, "Loading", _loading);
                    left.AddAttribute(12, "Disabled", _loading);
                    left.AddAttribute(13, "Margin", Margin.Is1.FromStart);
                    left.AddAttribute(14, "ChildContent", TextContent("Poista"));
                    left.CloseComponent();
                }
            }));
            builder.CloseComponent();

            builder.OpenComponent<Div>(15);
            builder.AddAttribute(16, "ChildContent", (RenderFragment)(right =>
            {
                if (!_editEventForm.New)
                {
                    // The receipt button is offered only for paid events.
                    if (_editEventForm.IsPaid)
                    {
                        RenderIconButton(right, 0, Color.Success, PrintReceiptAsync, FontAwesomeIcons.Print, "Kuitti");
                    }

                    RenderIconButton(right, 1, Color.Secondary, CopyAsync, FontAwesomeIcons.Copy, "Kopioi");
                    RenderIconButton(right, 2, Color.Secondary, CutAsync, FontAwesomeIcons.Cut, "Leikkaa");
                }

                right.OpenComponent<Button>(3);
                right.AddAttribute(4, "Margin", Margin.Is1.FromStart);
                // This button sits outside the EditForm and calls the handler directly, which is
                // why HandleValidSubmit validates for itself.
                right.AddAttribute(5, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, HandleValidSubmit));
                right.AddAttribute(6, "Color", Color.Primary);
                right.AddAttribute(7, "Loading", _loading);
                right.AddAttribute(8, "Disabled", _loading);
                right.AddAttribute(9, "ChildContent", TextContent("Tallenna"));
                right.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Static because it touches no instance state. The caller's body fragment goes into the
        /// FieldBody, next to a bold label sized by the shared column sizes.
        /// </summary>
        private static void RenderField(RenderTreeBuilder builder, int sequence, string label, RenderFragment body)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<Field>(0);
            builder.AddAttribute(1, "Horizontal", true);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(field =>
            {
                field.OpenComponent<FieldLabel>(3);
                field.AddAttribute(4, "ColumnSize", LabelColumnSize);
                field.AddAttribute(5, "TextWeight", TextWeight.SemiBold);
                field.AddAttribute(6, "ChildContent", TextContent(label));
                field.CloseComponent();

                field.OpenComponent<FieldBody>(7);
                field.AddAttribute(8, "ColumnSize", BodyColumnSize);
                field.AddAttribute(9, "ChildContent", body);
                field.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Pairs an InputText with a ValidationMessage built from the same expression, so a message
        /// shows under the input it belongs to.
        /// </summary>
        private void RenderCustomerInput(RenderTreeBuilder builder, int sequence, string label, string cssClass, string value, Action<string> valueChanged, Expression<Func<string>> valueExpression)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex");
            builder.OpenElement(2, "label");
            builder.AddAttribute(3, "class", "col-form-label col-form-label-sm mr-1 label-xs");
            builder.AddContent(4, label);
            builder.CloseElement();
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "d-flex flex-column");
            builder.OpenComponent<InputText>(7);
            builder.AddAttribute(8, "class", cssClass);
            builder.AddAttribute(9, "Value", value);
            builder.AddAttribute(10, "ValueChanged", EventCallback.Factory.Create<string>(this, valueChanged));
            // The expression identifies the form property in the EditContext. Without it InputText
            // would have no field to bind its validation state to.
            builder.AddAttribute(11, "ValueExpression", valueExpression);
            builder.CloseComponent();
            RenderValidationMessage(builder, 12, valueExpression);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Size is added only when given and Disabled only when true, so otherwise the Switch keeps
        /// its own defaults.
        /// </summary>
        private void RenderSwitch(RenderTreeBuilder builder, int sequence, Size? size, bool disabled, bool value, Action<bool> valueChanged, Expression<Func<bool>> valueExpression, string text)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<Switch<bool>>(0);
            if (size.HasValue)
            {
                builder.AddAttribute(1, "Size", size);
            }
            if (disabled)
            {
                builder.AddAttribute(2, "Disabled", true);
            }
            builder.AddAttribute(3, "Checked", value);
            builder.AddAttribute(4, "CheckedChanged", EventCallback.Factory.Create<bool>(this, valueChanged));
            // CheckedExpression ties the switch to its form property so validation state can be
            // tracked for it.
            builder.AddAttribute(5, "CheckedExpression", valueExpression);
            builder.AddAttribute(6, "ChildContent", TextContent(text));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// The click handler is a Func&lt;Task&gt;, so the footer's async actions are awaited
        /// through the EventCallback.
        /// </summary>
        private void RenderIconButton(RenderTreeBuilder builder, int sequence, Color color, Func<Task> clicked, string iconName, string text)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<Button>(0);
            builder.AddAttribute(1, "Color", color);
            builder.AddAttribute(2, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, clicked));
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<Icon>(4);
                content.AddAttribute(5, "Name", iconName);
                content.AddAttribute(6, "Margin", Margin.Is1.FromEnd);
                content.CloseComponent();
                content.AddContent(7, text);
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Must be rendered inside an InputRadioGroup, whose bound value decides which radio is
        /// checked. The label's for attribute reuses the id so clicking the text selects the radio.
        /// </summary>
        private static void RenderRadio(RenderTreeBuilder builder, int sequence, string value, string id, string label)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "form-check form-check-inline");
            builder.OpenComponent<InputRadio<string>>(2);
            builder.AddAttribute(3, "value", value);
            builder.AddAttribute(4, "class", "form-check-input");
            builder.AddAttribute(5, "id", id);
            builder.CloseComponent();
            builder.OpenElement(6, "label");
            builder.AddAttribute(7, "class", "form-check-label col-form-label-sm");
            builder.AddAttribute(8, "for", id);
            builder.AddContent(9, label);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Generic so the same helper serves int pricing ids, LanguageType values and string
        /// payment methods.
        /// </summary>
        private static void RenderSelectItem<TValue>(RenderTreeBuilder builder, int sequence, TValue value, RenderFragment content)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<SelectItem<TValue>>(0);
            builder.AddAttribute(1, "Value", value);
            builder.AddAttribute(2, "ChildContent", content);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// The For expression must name the same form member that a validator reports on, or no
        /// message appears.
        /// </summary>
        private static void RenderValidationMessage<TValue>(RenderTreeBuilder builder, int sequence, Expression<Func<TValue>> valueExpression)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<ValidationMessage<TValue>>(0);
            builder.AddAttribute(1, "For", valueExpression);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Produces option text of the form "&lt;event type display name&gt; - &lt;pricing
        /// name&gt;".
        /// </summary>
        private static RenderFragment LessonPricingContent(LessonPricingModel lessonPricing) => builder =>
        {
            builder.AddContent(0, lessonPricing.EventType.GetDisplayName());
            builder.AddContent(1, " - ");
            builder.AddContent(2, lessonPricing.Name);
        };

        /// <summary>
        /// Takes Enum so any enum value can show its display name, as the language options do.
        /// </summary>
        private static RenderFragment DisplayNameContent(Enum value) => builder => builder.AddContent(0, value.GetDisplayName());

        /// <summary>
        /// Wraps a plain string as a RenderFragment for ChildContent and Body parameters.
        /// </summary>
        private static RenderFragment TextContent(string text) => builder => builder.AddContent(0, text);
    }
}
