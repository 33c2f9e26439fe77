/*
 * Renders a striped Blazorise table of EventModel rows, with optional language-bonus and bonus
 * columns, and optionally mounts edit modals whose references are captured at render time. A row's
 * abbreviation becomes a link only when Editable and the modal for that event type are both
 * enabled, and clicking it opens that modal. Modal results come back through OnEventChangedAsync,
 * which either asks the parent to refresh or patches Events in place. IsEditable gates links on
 * the same Enable flags that decide which modals are rendered, so any link that can be clicked has
 * its modal reference set.
 */
using Blazorise;
using Blazorise.Icons.FontAwesome;
using BelriDex.Client.Pages.Event.Components;
using BelriDex.Shared.Enums;
using BelriDex.Shared.Models;
using BelriDex.Shared.Models.Event;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace BelriDex.Client.Shared.Components;

public class EventGrid : ComponentBase
    {
        /// <summary>
        /// The list is the parent's own instance, so the in-place edits made by OnEventChangedAsync
        /// when RefreshOnChange is false also change the parent's list.
        /// </summary>
        [Parameter]
        public List<EventModel> Events { get; set; } = new();

        [Parameter]
        public EventCallback EventChangedCallback { get; set; }

        /// <summary>
        /// Master switch: without it no row becomes a link, whatever the per-type modal flags say.
        /// </summary>
        [Parameter]
        public bool Editable { get; set; } = false;

        [Parameter]
        public bool EnableEventModal { get; set; } = false;

        [Parameter]
        public bool EnablePauseModal { get; set; } = false;

        [Parameter]
        public bool EnableOtherModal { get; set; } = false;

        [Parameter]
        public bool EnableCourseModal { get; set; } = false;

        [Parameter]
        public bool EnableBonus { get; set; } = false;

        [Parameter]
        public bool EnableLanguageBonus { get; set; } = false;

        /// <summary>
        /// When true, changes are not applied locally. Instead EventChangedCallback is raised so
        /// the parent can reload, and this is the only case in which course attendance saves are
        /// reported.
        /// </summary>
        [Parameter]
        public bool RefreshOnChange { get; set; } = false;

        /// <summary>
        /// Set by AddComponentReferenceCapture when the matching Enable flag renders the modal, and
        /// left null otherwise.
        /// </summary>
        private EventModal? _editEventModal;
        private PauseModal? _editPauseModal;
        private ShowCourseEventModal? _showCourseEventModal;
        private OtherWorkModal? _otherWorkModal;

        /// <summary>
        /// For example, a Course event with Editable true but EnableCourseModal false shows as
        /// plain text. Event types not listed are never editable.
        /// </summary>
        private bool IsEditable(EventModel model)
        {
            return model.Type switch
            {
                EventType.Run or EventType.Test => Editable && EnableEventModal,
                EventType.Course => Editable && EnableCourseModal,
                EventType.Other => Editable && EnableOtherModal,
                EventType.RestDay or EventType.Pause or EventType.Sickness => Editable && EnablePauseModal,
                _ => false
            };
        }

        /// <summary>
        /// Add appends to the end without sorting, and Delete removes by Id. Any other change kind
        /// is treated as an edit that replaces the row at its old index. For example, editing B in
        /// [A, B, C] removes index 1 and inserts the new B there, keeping its position. An Id being
        /// deleted or edited must be present exactly once, since SingleOrDefault throws on
        /// duplicates. The callback is created with this as receiver, so Blazor re-renders the grid
        /// afterwards.
        /// </summary>
        private async Task OnEventChangedAsync(EventChangedArgs args)
        {
            if (RefreshOnChange)
            {
                await EventChangedCallback.InvokeAsync();
                return;
            }

            if (args.Change == EventChangeType.Add)
            {
                Events.Add(args.EventModel);
                return;
            }

            if (args.Change == EventChangeType.Delete)
            {
                var deletedModel = Events.SingleOrDefault(x => x.Id == args.EventModel.Id);
                Events.Remove(deletedModel!);
                return;
            }

            var editedModel = Events.SingleOrDefault(x => x.Id == args.EventModel.Id);
            var index = Events.IndexOf(editedModel!);
            Events.RemoveAt(index);
            Events.Insert(index, args.EventModel);
        }

        /// <summary>
        /// Dispatches to the same modal kinds that IsEditable checks. OtherWorkModal and
        /// ShowCourseEventModal are opened through OpenModal rather than OpenAsync, and types with
        /// no case do nothing.
        /// </summary>
        private async Task OpenEventAsync(EventModel eventModel)
        {
            switch (eventModel.Type)
            {
                case EventType.Run or EventType.Test:
                    await _editEventModal!.OpenAsync(eventModel);
                    break;
                case EventType.Other:
                    await _otherWorkModal!.OpenModal(eventModel);
                    break;
                case EventType.Course:
                    await _showCourseEventModal!.OpenModal(eventModel);
                    break;
                case EventType.RestDay or EventType.Pause or EventType.Sickness:
                    await _editPauseModal!.OpenAsync(eventModel);
                    break;
            }
        }

        /// <summary>
        /// Header cells and body cells check the same two flags, so every row has four fixed
        /// columns plus up to two optional ones and the columns line up.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Table>(0);
            builder.AddAttribute(1, "Striped", true);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(tableBuilder =>
            {
                tableBuilder.OpenComponent<TableHeader>(3);
                tableBuilder.AddAttribute(4, "ChildContent", (RenderFragment)(headerBuilder =>
                {
                    headerBuilder.OpenComponent<TableRow>(5);
                    headerBuilder.AddAttribute(6, "ChildContent", (RenderFragment)(rowBuilder =>
                    {
                        rowBuilder.OpenComponent<TableHeaderCell>(7);
                        rowBuilder.AddAttribute(8, "ChildContent", (RenderFragment)(cellBuilder => cellBuilder.AddContent(9, "Tyyppi")));
                        rowBuilder.CloseComponent();

                        rowBuilder.OpenComponent<TableHeaderCell>(10);
                        rowBuilder.AddAttribute(11, "ChildContent", (RenderFragment)(cellBuilder => cellBuilder.AddContent(12, "Aika")));
                        rowBuilder.CloseComponent();

                        rowBuilder.OpenComponent<TableHeaderCell>(13);
                        rowBuilder.AddAttribute(14, "ChildContent", (RenderFragment)(cellBuilder => cellBuilder.AddContent(15, "Kuvaus")));
                        rowBuilder.CloseComponent();

                        rowBuilder.OpenComponent<TableHeaderCell>(16);
                        rowBuilder.AddAttribute(17, "ChildContent", (RenderFragment)(cellBuilder => cellBuilder.AddContent(18, "Korvaus")));
                        rowBuilder.CloseComponent();

                        if (EnableLanguageBonus)
                        {
                            rowBuilder.OpenComponent<TableHeaderCell>(19);
                            rowBuilder.AddAttribute(20, "ChildContent", (RenderFragment)(cellBuilder => cellBuilder.AddContent(21, " Kielibonus")));
                            rowBuilder.CloseComponent();
                        }

                        if (EnableBonus)
                        {
                            rowBuilder.OpenComponent<TableHeaderCell>(22);
                            rowBuilder.AddAttribute(23, "ChildContent", (RenderFragment)(cellBuilder => cellBuilder.AddContent(24, "Kysytty tunti")));
                            rowBuilder.CloseComponent();
                        }
                    }));
                    headerBuilder.CloseComponent();
                }));
                tableBuilder.CloseComponent();

                tableBuilder.OpenComponent<TableBody>(25);
                tableBuilder.AddAttribute(26, "ChildContent", (RenderFragment)(bodyBuilder =>
                {
                    // Each iteration gets its own eventModel variable, so every link's click
                    // lambda opens its own row's event.
                    foreach (var eventModel in Events)
                    {
                        bodyBuilder.OpenComponent<TableRow>(27);
                        bodyBuilder.AddAttribute(28, "ChildContent", (RenderFragment)(rowBuilder =>
                        {
                            rowBuilder.OpenComponent<TableRowCell>(29);
                            rowBuilder.AddAttribute(30, "ChildContent", (RenderFragment)(cellBuilder =>
                            {
                                // Returning after the link keeps the abbreviation from also being
                                // written as plain text.
                                if (IsEditable(eventModel))
                                {
                                    cellBuilder.OpenComponent<Link>(31);
                                    cellBuilder.AddAttribute(32, "To", "#");
                                    cellBuilder.AddAttribute(33, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenEventAsync(eventModel)));
                                    cellBuilder.AddAttribute(34, "ChildContent", (RenderFragment)(linkBuilder => linkBuilder.AddContent(35, eventModel.Abbreviation)));
                                    cellBuilder.CloseComponent();
                                    return;
                                }

                                cellBuilder.AddContent(36, eventModel.Abbreviation);
                            }));
                            rowBuilder.CloseComponent();

                            rowBuilder.OpenComponent<TableRowCell>(37);
                            // Relies on the cast to CalendarEvent succeeding for every listed
                            // model. The G format prints the general date and long time in the
                            // current culture.
                            rowBuilder.AddAttribute(38, "ChildContent", (RenderFragment)(cellBuilder => cellBuilder.AddContent(39, ((CalendarEvent)eventModel).Start.ToString("G"))));
                            rowBuilder.CloseComponent();

                            rowBuilder.OpenComponent<TableRowCell>(40);
                            rowBuilder.AddAttribute(41, "ChildContent", (RenderFragment)(cellBuilder => cellBuilder.AddContent(42, eventModel.Description)));
                            rowBuilder.CloseComponent();

                            rowBuilder.OpenComponent<TableRowCell>(43);
                            // Always two decimals, so 12.5 shows as 12.50, with the current
                            // culture's decimal separator.
                            rowBuilder.AddAttribute(44, "ChildContent", (RenderFragment)(cellBuilder => cellBuilder.AddContent(45, eventModel.Pay.ToString("0.00"))));
                            rowBuilder.CloseComponent();

                            if (EnableLanguageBonus)
                            {
                                rowBuilder.OpenComponent<TableRowCell>(46);
                                // The cell is always rendered, holding a check icon only when the
                                // flag is set, so the column stays aligned when a row has no
                                // bonus.
                                rowBuilder.AddAttribute(47, "TextAlignment", TextAlignment.Center);
                                rowBuilder.AddAttribute(48, "ChildContent", (RenderFragment)(cellBuilder =>
                                {
                                    if (eventModel.HasLanguageBonus)
                                    {
                                        cellBuilder.OpenComponent<Icon>(49);
                                        cellBuilder.AddAttribute(50, "Name", FontAwesomeIcons.Check);
                                        cellBuilder.CloseComponent();
                                    }
                                }));
                                rowBuilder.CloseComponent();
                            }

                            if (EnableBonus)
                            {
                                rowBuilder.OpenComponent<TableRowCell>(51);
                                rowBuilder.AddAttribute(52, "TextAlignment", TextAlignment.Center);
                                rowBuilder.AddAttribute(53, "ChildContent", (RenderFragment)(cellBuilder =>
                                {
                                    if (eventModel.HasBonus)
                                    {
                                        cellBuilder.OpenComponent<Icon>(54);
                                        cellBuilder.AddAttribute(55, "Name", FontAwesomeIcons.Check);
                                        cellBuilder.CloseComponent();
                                    }
                                }));
                                rowBuilder.CloseComponent();
                            }
                        }));
                        bodyBuilder.CloseComponent();
                    }
                }));
                tableBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            // Modals are rendered after the table rather than inside it, and only when enabled,
            // which is what populates the reference fields.
            if (EnableEventModal)
            {
                builder.OpenComponent<EventModal>(56);
                builder.AddAttribute(57, "OnEventChangedCallback", EventCallback.Factory.Create<EventChangedArgs>(this, OnEventChangedAsync));
                builder.AddComponentReferenceCapture(58, value => _editEventModal = (EventModal)value);
                builder.CloseComponent();
            }

            if (EnablePauseModal)
            {
                builder.OpenComponent<PauseModal>(59);
                builder.AddAttribute(60, "OnEventChangedCallback", EventCallback.Factory.Create<EventChangedArgs>(this, OnEventChangedAsync));
                builder.AddComponentReferenceCapture(61, value => _editPauseModal = (PauseModal)value);
                builder.CloseComponent();
            }

            if (EnableOtherModal)
            {
                builder.OpenComponent<OtherWorkModal>(62);
                // OtherWorkModal reports through OnSaveCallback, but it feeds the same handler as
                // the other edit modals.
                builder.AddAttribute(63, "OnSaveCallback", EventCallback.Factory.Create<EventChangedArgs>(this, OnEventChangedAsync));
                builder.AddComponentReferenceCapture(64, value => _otherWorkModal = (OtherWorkModal)value);
                builder.CloseComponent();
            }

            // Unlike the other modals, this one is not wired to OnEventChangedAsync, so Events is
            // never patched locally for course rows.
            if (EnableCourseModal)
            {
                builder.OpenComponent<ShowCourseEventModal>(65);
                // The modal saves attendance onto the listed event itself, so only a refreshing
                // parent is told.
                builder.AddAttribute(66, "OnParticipantsSavedCallback", EventCallback.Factory.Create(this, () => RefreshOnChange ? EventChangedCallback.InvokeAsync() : Task.CompletedTask));
                builder.AddComponentReferenceCapture(67, value => _showCourseEventModal = (ShowCourseEventModal)value);
                builder.CloseComponent();
            }
        }
    }
