/*
 * Page for signed-in users that shows one date range of shifts and events and lets users open
 * editors for them. On start it loads the user's role, the instructors, the lesson pricings and
 * the tenant setting, then UpdateViewAsync fetches shifts and events for the current range. The
 * mobile layout always shows one day in a list, while the desktop layout shows 1 or 7 days in a
 * grid. Render-time reference capture fills the modal fields, and the click handlers open one of
 * those modals according to the event's type. Event saves reload only the events, and shift saves
 * reload the whole view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using BelriDex.Client.Extensions;
using BelriDex.Client.Pages.Event.Components;
using BelriDex.Client.Pages.Event.Components.FlexGrid;
using BelriDex.Client.Services;
using BelriDex.Client.Shared.Components;
using BelriDex.Client.Shared.Components.Modals;
using BelriDex.Client.Shared.Components.NavigatorBar;
using BelriDex.Shared.Enums;
using BelriDex.Shared.Models;
using BelriDex.Shared.Models.Event;
using BelriDex.Shared.Models.Shift;
using BelriDex.Shared.Models.Settings;
using BelriDex.Shared.Models.User;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;

namespace BelriDex.Client.Pages.Event
{
    [Authorize]
    [Route("/event")]
    public class List : ComponentBase
    {
        /// <summary>
        /// Start of the shown range, at midnight, so adding 10 hours gives 10:00 on that day.
        /// </summary>
        private DateTime _currentDate = DateTime.Today;
        /// <summary>
        /// Number of days the desktop grid shows, set to 1 or 7 by the radio group; the mobile
        /// branches ignore it and use one day.
        /// </summary>
        private int _dayCount = 1;
        /// <summary>
        /// Drives the SubLoading overlay and is raised around every reload.
        /// </summary>
        private bool _loading;
        private bool _isAdmin;

        /// <summary>
        /// The collections start empty so the first render, which can happen before
        /// OnInitializedAsync finishes, passes no null collections to the child components.
        /// </summary>
        private ICollection<EventModel> _events = new List<EventModel>();
        private ICollection<InstructorModel> _instructors = new List<InstructorModel>();
        private ICollection<ShiftModel> _shifts = new List<ShiftModel>();
        /// <summary>
        /// Instructors who have at least one shift in the loaded range, rebuilt on every
        /// UpdateViewAsync; these are the instructors the grid and the list receive.
        /// </summary>
        private ICollection<InstructorModel> _availableInstructors = new List<InstructorModel>();

        /// <summary>
        /// Starts as an empty model so that CanAddShift and the child parameters can be read before
        /// the tenant setting has loaded.
        /// </summary>
        private TenantSettingModel _tenantSettingModel { get; set; } = new();
        private List<LessonPricingModel> _lessonPricingModels;
        private ClaimsPrincipal _user;
        /// <summary>
        /// The modal fields stay null until BuildRenderTree captures them, so the click handlers
        /// depend on the page having rendered once.
        /// </summary>
        private EventModal _editEventModal;
        private PauseModal _editPauseModal;
        private ShowCourseEventModal _showCourseEventModal;
        private OtherWorkModal _otherWorkModal;
        private ShiftModal _shiftModal = null!;

        [Inject]
        private IInstructorService InstructorService { get; set; }

        [Inject]
        private IAppDataService AppDataService { get; set; }

        [Inject]
        private IEventService EventService { get; set; }

        [Inject]
        private IShiftService ShiftService { get; set; }

        [Inject]
        private ILogger<List> _logger { get; set; }

        [CascadingParameter]
        private Task<AuthenticationState> AuthenticationStateTask { get; set; }

        /// <summary>
        /// Asked of AppDataService on every read, so the fetch branches and the render branches
        /// each check it separately.
        /// </summary>
        private bool _isMobile => AppDataService.IsMobile();

        /// <summary>
        /// Instructors must load before UpdateViewAsync because its filter reads _instructors.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            _loading = true;

            _user = (await AuthenticationStateTask).User;
            // The role is read once here, so a role change shows only after the page is
            // initialized again.
            _isAdmin = _user.IsInRole("Administrator");

            _instructors = await InstructorService.GetInstructorsAsync();

            // The list is read only when a new lesson is opened, to find its default pricing.
            _lessonPricingModels = (await AppDataService.GetLessonPricingsAsync()).ToList();

            _tenantSettingModel = await AppDataService.GetTenantSettingAsync();

            await UpdateViewAsync();

            _loading = false;
        }

        /// <summary>
        /// Administrators can always add shifts, and other users can add them only when the tenant
        /// setting allows instructors to edit shifts.
        /// </summary>
        private bool CanAddShift => _isAdmin || _tenantSettingModel.InstructorsCanEditShifts;

        private async Task DayCountChangedAsync(int value)
        {
            _dayCount = value;
            await UpdateViewAsync();
        }

        /// <summary>
        /// Reloads shifts and events for the current range and recomputes the instructor rows.
        /// </summary>
        private async Task UpdateViewAsync()
        {
            _loading = true;
            // Empties the collection still bound to the grid or list, so events from the old range
            // disappear while the new range loads.
            _events.Clear();

            if (_isMobile)
            {
                // Mobile loads shifts from the current date up to the next day, and uses the
                // single-date overload for events.
                _shifts = await ShiftService.GetShiftsAsync(_currentDate, _currentDate.AddDays(1));
                _events = await EventService.GetEventsAsync(_currentDate);
            }
            else
            {
                // On desktop, with a date of Monday and _dayCount of 7, both calls cover Monday up
                // to the following Monday.
                _shifts = await ShiftService.GetShiftsAsync(_currentDate, _currentDate.AddDays(_dayCount));
                _events = await EventService.GetEventsAsync(_currentDate, _currentDate.AddDays(_dayCount));
            }

            // Keeps each instructor whose Id appears as an InstructorId in the loaded shifts. For
            // example, shifts for Ids 3, 3 and 5 yield instructors 3 and 5, each once, in the
            // order of _instructors.
            _availableInstructors = _instructors.Where(x => _shifts.Select(a => a.InstructorId).Contains(x.Id))
                .Distinct().ToList();

            _loading = false;
        }

        /// <summary>
        /// Reloads only the events, for the same range as UpdateViewAsync, because an event edit
        /// does not change shifts or instructor rows. The callback's argument is ignored.
        /// </summary>
        private async Task OnEventSaved()
        {
            _loading = true;
            _events = _isMobile
                ? await EventService.GetEventsAsync(_currentDate)
                : await EventService.GetEventsAsync(_currentDate, _currentDate.AddDays(_dayCount));
            _loading = false;
        }

        /// <summary>
        /// Prefills a shift from 10:00 to 16:00 on the current date for the signed-in user's
        /// instructor id. ShiftModal's OnShiftSaved callback then runs UpdateViewAsync.
        /// </summary>
        private async Task ShowShiftModalAsync()
        {
            // Add shift
            var shift = new ShiftModel
            {
                Start = _currentDate.AddHours(10),
                End = _currentDate.AddHours(16),
                InstructorId = _user.GetInstructorId()
            };
            await _shiftModal.OpenAsync(shift);
        }

        /// <summary>
        /// Called by NavigatorBar; a date change reloads both shifts and events.
        /// </summary>
        private async Task OnDateChanged(DateTime date)
        {
            _currentDate = date;
            await UpdateViewAsync();
        }

        /// <summary>
        /// Handles a click on an empty slot. Lesson types get the default pricing, pause types get
        /// a one-hour length, and any other type throws.
        /// </summary>
        private async Task OnNewEventClick(EventModel eventModel)
        {
            switch (eventModel.Type)
            {
                case EventType.CompetitionLesson:
                case EventType.Lesson:
                    // Single throws InvalidOperationException when no pricing is marked default,
                    // or when more than one is.
                    eventModel.LessonPricing = _lessonPricingModels.Single(x => x.IsDefault == true);
                    await _editEventModal.OpenAsync(eventModel);
                    break;
                case EventType.Course:
                    await _showCourseEventModal.OpenModal(eventModel);
                    break;
                case EventType.OtherWork:
                    await _otherWorkModal.OpenModal(eventModel);
                    break;
                case EventType.BreakShift:
                case EventType.Pause:
                case EventType.TaskPause:
                    // A pause starting at 12:00 is given an end of 13:00.
                    eventModel.End = eventModel.Start.AddHours(1);
                    await _editPauseModal.OpenAsync(eventModel);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Opens the same modals as OnNewEventClick but sets no defaults, so the event's stored
        /// pricing and end time are kept.
        /// </summary>
        private async Task OnExistingEventClick(EventModel eventModel)
        {
            switch (eventModel.Type)
            {
                case EventType.CompetitionLesson:
                case EventType.Lesson:
                    await _editEventModal.OpenAsync(eventModel);
                    break;
                case EventType.Course:
                    await _showCourseEventModal.OpenModal(eventModel);
                    break;
                case EventType.OtherWork:
                    await _otherWorkModal.OpenModal(eventModel);
                    break;
                case EventType.BreakShift:
                case EventType.Pause:
                case EventType.TaskPause:
                    await _editPauseModal.OpenAsync(eventModel);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// The mobile and desktop branches use separate sequence numbers, so Blazor's diff treats a
        /// layout switch as new components rather than reusing the old ones.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SubLoading>(0);
            builder.AddAttribute(1, "Visible", _loading);
            builder.CloseComponent();

            if (_isMobile)
            {
                builder.OpenComponent<NavigatorBar>(2);
                // Always starts the navigator at today's date, and any later change comes back
                // through OnDateChanged.
                builder.AddAttribute(3, "InitialDate", DateTime.Today);
                builder.AddAttribute(4, "OnDateChanged", EventCallback.Factory.Create<DateTime>(this, OnDateChanged));
                builder.CloseComponent();

                builder.OpenComponent<MobileEventList>(6);
                builder.AddAttribute(7, "TenantSettings", _tenantSettingModel);
                builder.AddAttribute(8, "Events", _events);
                builder.AddAttribute(9, "Shifts", _shifts);
                builder.AddAttribute(10, "Instructors", _availableInstructors);
                builder.AddAttribute(11, "OnNewEvent", EventCallback.Factory.Create<EventModel>(this, OnNewEventClick));
                builder.AddAttribute(12, "OnExistingEvent", EventCallback.Factory.Create<EventModel>(this, OnExistingEventClick));
                builder.AddAttribute(13, "Date", _currentDate);
                builder.CloseComponent();
            }
            else
            {
                builder.OpenComponent<NavigatorBar>(14);
                builder.AddAttribute(15, "InitialDate", DateTime.Today);
                builder.AddAttribute(16, "OnDateChanged", EventCallback.Factory.Create<DateTime>(this, OnDateChanged));
                // The navigator's Step follows the chosen day count, 1 or 7.
                builder.AddAttribute(17, "Step", _dayCount);
                builder.AddAttribute(18, "AfterDatePicker", (RenderFragment)(pickerBuilder =>
                {
                    // The radio group offers 1 and 7; a change runs DayCountChangedAsync, which
                    // reloads the view for the new range.
                    pickerBuilder.OpenComponent<Blazorise.RadioGroup<int>>(19);
                    pickerBuilder.AddAttribute(20, "Buttons", true);
                    pickerBuilder.AddAttribute(21, "CheckedValue", _dayCount);
                    pickerBuilder.AddAttribute(22, "CheckedValueChanged", EventCallback.Factory.Create<int>(this, DayCountChangedAsync));
                    pickerBuilder.AddAttribute(23, "ChildContent", (RenderFragment)(radioBuilder =>
                    {
                        radioBuilder.OpenComponent<Blazorise.Radio<int>>(24);
                        radioBuilder.AddAttribute(25, "Value", 1);
                        radioBuilder.AddAttribute(26, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddMarkupContent(27, "Päivä")));
                        radioBuilder.CloseComponent();

                        radioBuilder.OpenComponent<Blazorise.Radio<int>>(29);
                        radioBuilder.AddAttribute(30, "Value", 7);
                        radioBuilder.AddAttribute(31, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(32, "Viikko")));
                        radioBuilder.CloseComponent();
                    }));
                    pickerBuilder.CloseComponent();
                }));
                builder.CloseComponent();

                builder.OpenComponent<FlexGrid>(33);
                builder.AddAttribute(34, "Events", _events);
                builder.AddAttribute(35, "InstructorPaneWidth", 150);
                builder.AddAttribute(36, "Instructors", _availableInstructors);
                builder.AddAttribute(37, "Shifts", _shifts);
                builder.AddAttribute(38, "TenantSetting", _tenantSettingModel);
                builder.AddAttribute(39, "BaseTime", _currentDate);
                builder.AddAttribute(40, "Days", _dayCount);
                // A paste in the grid triggers an event-only reload through OnEventSaved.
                builder.AddAttribute(41, "OnPasteEvent", EventCallback.Factory.Create<EventModel>(this, OnEventSaved));
                builder.AddAttribute(42, "OnNewEvent", EventCallback.Factory.Create<EventModel>(this, OnNewEventClick));
                builder.AddAttribute(43, "OnExistingEvent", EventCallback.Factory.Create<EventModel>(this, OnExistingEventClick));
                builder.CloseComponent();
            }

            // The add-shift button is rendered only when CanAddShift allows it.
            if (CanAddShift)
            {
                builder.OpenComponent<Blazorise.Button>(44);
                builder.AddAttribute(45, "Margin", Blazorise.Margin.Is2.FromTop);
                builder.AddAttribute(46, "Color", Blazorise.Color.Primary);
                builder.AddAttribute(47, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, ShowShiftModalAsync));
                builder.AddAttribute(48, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddMarkupContent(49, "Lisää vuoro")));
                builder.CloseComponent();
            }

            // The modals sit outside the layout branches so their references exist on both mobile
            // and desktop. A saved shift reloads the full view because it can change which
            // instructors have rows.
            builder.OpenComponent<ShiftModal>(50);
            builder.AddAttribute(51, "OnShiftSaved", EventCallback.Factory.Create(this, UpdateViewAsync));
            builder.AddComponentReferenceCapture(52, value => _shiftModal = (ShiftModal)value);
            builder.CloseComponent();

            builder.OpenComponent<EventModal>(54);
            builder.AddAttribute(55, "OnEventChangedCallback", EventCallback.Factory.Create<EventChangedArgs>(this, OnEventSaved));
            builder.AddComponentReferenceCapture(56, value => _editEventModal = (EventModal)value);
            builder.CloseComponent();

            builder.OpenComponent<PauseModal>(58);
            builder.AddAttribute(59, "OnEventChangedCallback", EventCallback.Factory.Create<EventChangedArgs>(this, OnEventSaved));
            // The pause modal receives the same shift collection that the view currently shows.
            builder.AddAttribute(60, "Shifts", _shifts);
            builder.AddComponentReferenceCapture(61, value => _editPauseModal = (PauseModal)value);
            builder.CloseComponent();

            builder.OpenComponent<ShowCourseEventModal>(63);
            // This callback is created without an argument type, unlike the other modal callbacks,
            // and it still only reloads events.
            builder.AddAttribute(64, "OnParticipantsSavedCallback", EventCallback.Factory.Create(this, OnEventSaved));
            builder.AddComponentReferenceCapture(65, value => _showCourseEventModal = (ShowCourseEventModal)value);
            builder.CloseComponent();

            builder.OpenComponent<OtherWorkModal>(67);
            builder.AddAttribute(68, "OnSaveCallback", EventCallback.Factory.Create<EventChangedArgs>(this, OnEventSaved));
            builder.AddComponentReferenceCapture(69, value => _otherWorkModal = (OtherWorkModal)value);
            builder.CloseComponent();
        }
    }
}
