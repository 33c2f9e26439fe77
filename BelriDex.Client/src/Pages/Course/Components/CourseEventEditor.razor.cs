/*
 * Renders one course session as a row that is either an edit form or a read-only summary, chosen
 * by Editing. In edit mode the date picker, the two time pickers and the instructor typeahead
 * write straight into the EventModel object the parent passed in, then invoke OnChangeCallback
 * with that same object. The delete button marks the model Deleted and invokes OnDeleteCallback,
 * so the parent owns the list of sessions and sees each change as it happens. The typeahead
 * searches InstructorAvailabilities, while the read-only view resolves stored instructor ids
 * against AllInstructors.
 */
using Blazorise.Icons.FontAwesome;
using Blazorise;
using Blazored.Typeahead;
using BelriDex.Client.Shared.Components;
using BelriDex.Shared.Models.Course;
using BelriDex.Shared.Models.User;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;

namespace BelriDex.Client.Pages.Course.Components
{
    public class CourseEventEditor : ComponentBase
    {
        /// <summary>
        /// Searched by GetInstructor and listed as badges in edit mode; the read-only view does not
        /// use it.
        /// </summary>
        [Parameter]
        public List<InstructorAvailability> InstructorAvailabilities { get; set; } = default!;

        /// <summary>
        /// Looked up by Id in read-only mode to turn the ids in EventModel.Instructors into
        /// short-name badges.
        /// </summary>
        [Parameter]
        public List<InstructorModel> AllInstructors { get; set; } = default!;

        /// <summary>
        /// Mutated in place by every edit handler, so the parent's own reference already holds the
        /// change when the callback arrives.
        /// </summary>
        [Parameter]
        public CourseEventModel EventModel { get; set; } = default!;

        /// <summary>
        /// Bound to the typeahead's Values; this component never assigns it, so the shown selection
        /// changes only when the parent passes a new list.
        /// </summary>
        [Parameter]
        public IList<InstructorAvailability> SelectedInstructors { get; set; } = default!;

        /// <summary>
        /// Invoked with EventModel after each date, start time, end time or instructor change.
        /// </summary>
        [Parameter] 
        public EventCallback<CourseEventModel> OnChangeCallback { get; set; }

        [Parameter] 
        public EventCallback<CourseEventModel> OnDeleteCallback { get; set; }

        /// <summary>
        /// False shows the compact summary with no inputs and no delete button.
        /// </summary>
        [Parameter]
        public bool Editing { get; set; } = false;

        [Inject]
        private AutoMapper.IMapper Mapper { get; set; } = default!;
        [Inject]
        private ILogger<CourseEventEditor> Logger { get; set; } = default!;

        /// <summary>
        /// Yields "event-editor-error" while the model reports an error and an empty string
        /// otherwise.
        /// </summary>
        private string GetPossibleErrorClass => EventModel.HasError ? "event-editor-error" : "";
        /// <summary>
        /// Typeahead search: a null or empty query returns no results, otherwise it does a
        /// case-insensitive substring match on Name, so "ann" matches both "Anna" and "Joanna". No
        /// match also returns an empty list, so the dropdown shows nothing.
        /// </summary>
        private async Task<IEnumerable<InstructorAvailability>> GetInstructor (string searchText)
        {
            List <InstructorAvailability> instructors = new ();
            if (String.IsNullOrEmpty(searchText))
            {
                return instructors;
            }

            Logger.LogInformation("searchText: " + searchText);

            foreach (InstructorAvailability instructorAvailability in InstructorAvailabilities)
            {
                Logger.LogInformation(instructorAvailability.Name ?? "");
            }

            // Where is lazy, so Any and ToList each run the filter over the list.
            IEnumerable <InstructorAvailability> searchResult = InstructorAvailabilities.Where(x => x.Name.ToLower().Contains(searchText.ToLower()));
            if (searchResult.Any())
            {
                return searchResult.ToList();
            }
            return await Task.FromResult(instructors);
        }

        /// <summary>
        /// Replaces the stored ids with those of the current selection, in selection order;
        /// clearing the typeahead leaves an empty list.
        /// </summary>
        private async Task OnValuesChanged(IList<InstructorAvailability> values)
        {
            EventModel.Instructors = values.Select(x => x.InstructorId).ToList();
            await OnChangeCallback.InvokeAsync(EventModel);
        }

        private void CourseFormChanged(CourseEventModel model)
        {
            OnChangeCallback.InvokeAsync(model);
        }

        private async Task OnDateChangedAsync(DateTime date)
        {
            EventModel.Date = date;
            await OnChangeCallback.InvokeAsync(EventModel);
        }

        /// <summary>
        /// Deletion here is only a flag plus a callback; what happens to the flagged model is up to
        /// the parent.
        /// </summary>
        private async Task DeleteEvent()
        {
            EventModel.Deleted = true;
            await OnDeleteCallback.InvokeAsync (EventModel);
        }

        /// <summary>
        /// The outer flex row holds the form and instructor area on the left and, in edit mode, the
        /// delete button on the right. Sequence numbers are fixed per call site so Blazor's diff
        /// can match frames between renders, and any new call needs a number not used elsewhere in
        /// the same builder.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex flex-row justify-content-between align-items-center");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "d-flex flex-column align-items-start");

            builder.OpenElement(4, "div");
            builder.OpenComponent<EditForm>(5);
            builder.AddAttribute(6, "Model", EventModel);
            // The EditContext argument is ignored: the child content is just BuildEventForm, which
            // reads EventModel directly.
            builder.AddAttribute(7, "ChildContent", (RenderFragment<EditContext>)(context => BuildEventForm));
            builder.CloseComponent();
            builder.CloseElement();

            if (Editing)
            {
                // Multi-select typeahead whose item and value types are both
                // InstructorAvailability, so the selected objects themselves come back through
                // OnValuesChanged.
                builder.OpenComponent<BlazoredTypeahead<InstructorAvailability, InstructorAvailability>>(59);
                builder.AddAttribute(60, "SearchMethod", new Func<string, Task<IEnumerable<InstructorAvailability>>>(GetInstructor));
                builder.AddAttribute(61, "Values", SelectedInstructors);
                builder.AddAttribute(62, "EnableDropDown", true);
                builder.AddAttribute(63, "ValuesChanged", EventCallback.Factory.Create<IList<InstructorAvailability>>(this, OnValuesChanged));
                builder.AddAttribute(64, "ValuesExpression", (Expression<Func<IList<InstructorAvailability>>>)(() => SelectedInstructors));
                // Selected chips and dropdown rows both show only Name.
                builder.AddAttribute(65, "SelectedTemplate", (RenderFragment<InstructorAvailability>)(instructor => templateBuilder =>
                {
                    templateBuilder.AddContent(66, instructor.Name);
                }));
                builder.AddAttribute(67, "ResultTemplate", (RenderFragment<InstructorAvailability>)(instructor => templateBuilder =>
                {
                    templateBuilder.AddContent(68, instructor.Name);
                }));
                builder.CloseComponent();
                builder.AddMarkupContent(69, "\n");

                builder.OpenElement(70, "div");
                builder.AddAttribute(71, "class", "mt-1 d-flex flex-row");
                // Only instructors with some availability get a badge. It is highlighted when
                // AvailabilityCount reaches CourseEventCount, for example 5 of 5, and light for 3
                // of 5.
                foreach (InstructorAvailability availability in InstructorAvailabilities.Where(x => x.AvailabilityCount > 0))
                {
                    builder.OpenElement(72, "span");
                    builder.AddAttribute(73, "class", "badge " + (availability.AvailabilityCount >= availability.CourseEventCount ? "badge-primary" : "badge-light") + " p-1 mr-1 mb-1");
                    builder.AddContent(74, availability.Name);
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(75, "div");
                // SingleOrDefault throws if two instructors share an Id, while an id with no match
                // simply produces no badge.
                foreach (int instructorId in EventModel.Instructors)
                {
                    InstructorModel? instructor = AllInstructors.SingleOrDefault(x => x.Id == instructorId);
                    if (instructor != null)
                    {
                        builder.OpenElement(76, "span");
                        builder.AddAttribute(77, "class", "badge badge-primary p-2 mr-1 mb-1");
                        builder.AddContent(78, instructor.ShortName);
                        builder.CloseElement();
                    }
                }
                builder.CloseElement();
            }

            builder.CloseElement();

            // Added after the left column closes, so it sits at the far end of the outer row.
            if (Editing)
            {
                builder.OpenElement(79, "div");
                builder.AddAttribute(80, "class", "align-self-start");
                builder.OpenElement(81, "button");
                builder.AddAttribute(82, "class", "btn btn-sm btn-outline-danger");
                builder.AddAttribute(83, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DeleteEvent));
                // Added as raw markup, so the icon tag is rendered as HTML rather than shown as
                // text.
                builder.AddMarkupContent(84, "<i class=\"fas fa-times mr-1\"></i>Poista");
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        /// <summary>
        /// Renders inside the EditForm. Edit mode builds one input group of sequence label, date,
        /// start time and end time, then returns early; read-only mode shows the sequence pill
        /// followed by start and end.
        /// </summary>
        private void BuildEventForm(RenderTreeBuilder builder)
        {
            if (Editing)
            {
                builder.OpenElement(8, "div");
                builder.AddAttribute(9, "class", "input-group input-group-sm mb-1");

                builder.OpenElement(10, "div");
                builder.AddAttribute(11, "class", "input-group-prepend");
                builder.OpenElement(12, "div");
                builder.AddAttribute(13, "class", "input-group-text");
                builder.AddContent(14, "# ");
                builder.AddContent(15, EventModel.Sequence);
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(16, "\n");

                // Edits EventModel.Date, while start and end times come from the two TimePicker2
                // inputs as strings.
                builder.OpenComponent<DatePicker<DateTime>>(17);
                builder.AddAttribute(18, "class", "width-100");
                builder.AddAttribute(19, "DisplayFormat", "dd.MM.yyyy");
                builder.AddAttribute(20, "Size", Size.Small);
                builder.AddAttribute(21, "Date", EventModel.Date);
                // OnDateChangedAsync sets the date and notifies the parent.
                builder.AddAttribute(22, "DateChanged", EventCallback.Factory.Create<DateTime>(this, OnDateChangedAsync));
                builder.AddAttribute(23, "DateExpression", (Expression<Func<DateTime>>)(() => EventModel.Date));
                builder.CloseComponent();
                builder.AddMarkupContent(24, "\n");

                builder.AddMarkupContent(25, "<div class=\"input-group-prepend input-group-append\"><div class=\"input-group-text\"><i class=\"fas fa-clock\"></i></div></div>\n");

                builder.OpenComponent<TimePicker2>(26);
                builder.AddAttribute(27, "class", "form-control form-control-sm");
                builder.AddAttribute(28, "IsStart", true);
                builder.AddAttribute(29, "IsEnd", true);
                builder.AddAttribute(30, "Value", EventModel.StartTime);
                // Writes the picked string into StartTime before notifying, so the callback sees
                // the new value; the end picker below does the same for EndTime.
                builder.AddAttribute(31, "ValueChanged", EventCallback.Factory.Create<string>(this, async value => { EventModel.StartTime = value; await OnChangeCallback.InvokeAsync(EventModel); }));
                builder.AddAttribute(32, "ValueExpression", (Expression<Func<string>>)(() => EventModel.StartTime));
                builder.CloseComponent();
                builder.AddMarkupContent(33, "\n");

                builder.AddMarkupContent(34, "<div class=\"input-group-prepend input-group-append\"><div class=\"input-group-text\"><i class=\"fas fa-arrow-right\"></i></div></div>\n");

                builder.OpenComponent<TimePicker2>(35);
                builder.AddAttribute(36, "class", "form-control form-control-sm");
                builder.AddAttribute(37, "IsStart", false);
                builder.AddAttribute(38, "IsEnd", true);
                builder.AddAttribute(39, "Value", EventModel.EndTime);
                builder.AddAttribute(40, "ValueChanged", EventCallback.Factory.Create<string>(this, async value => { EventModel.EndTime = value; await OnChangeCallback.InvokeAsync(EventModel); }));
                builder.AddAttribute(41, "ValueExpression", (Expression<Func<string>>)(() => EventModel.EndTime));
                builder.CloseComponent();

                // The error icon appears only while HasError is true and sits inside the same
                // input group as the pickers.
                if (EventModel.HasError)
                {
                    builder.OpenComponent<Div>(42);
                    builder.AddAttribute(43, "Flex", Flex.AlignItems.Center);
                    builder.AddAttribute(44, "ChildContent", (RenderFragment)(iconBuilder =>
                    {
                        iconBuilder.OpenComponent<Icon>(45);
                        iconBuilder.AddAttribute(46, "Name", FontAwesomeIcons.ExclamationCircle);
                        iconBuilder.AddAttribute(47, "TextColor", TextColor.Danger);
                        iconBuilder.AddAttribute(48, "Margin", Margin.Is1.FromStart);
                        iconBuilder.AddAttribute(49, "IconSize", IconSize.Large);
                        iconBuilder.CloseComponent();
                    }));
                    builder.CloseComponent();
                }

                builder.CloseElement();
                return;
            }

            builder.OpenElement(50, "span");
            builder.AddAttribute(51, "class", "badge badge-secondary badge-pill");
            builder.AddMarkupContent(52, "\n# ");
            builder.AddContent(53, EventModel.Sequence);
            builder.CloseElement();
            builder.AddMarkupContent(54, "\n");

            builder.OpenElement(55, "span");
            // "g" gives the short date with time and "t" only the time, both in the current
            // culture, so the date is shown once and the end appears as a bare clock time.
            builder.AddContent(56, EventModel.Start.ToString("g"));
            builder.AddContent(57, " - ");
            builder.AddContent(58, EventModel.End.ToString("t"));
            builder.CloseElement();
        }
    }
}
