/*
 * Generates a batch of evenly spaced course sessions from a small form that sets how many to add
 * and every how many days or weeks. With no existing sessions the batch starts at the course
 * start; otherwise it starts one interval after the latest existing start. Each new session gets
 * its end from the course duration and a sequence number that continues after the existing count.
 * The new models are only handed to OnEventsGeneratedCallback and Events is not changed here, so
 * adding them is left to the parent.
 */
using Blazorise.Icons.FontAwesome;
using Blazorise;
using BelriDex.Shared.Models.Course;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Linq.Expressions;

namespace BelriDex.Client.Pages.Course.Components
{
    public class CourseEventGenerator : ComponentBase
    {
        [Parameter]
        public CourseModel CourseModel { get; set; } = default!;

        /// <summary>
        /// Read for its count and its latest Start; this component never modifies it.
        /// </summary>
        [Parameter]
        public ICollection<CourseEventModel> Events { get; set; } = new List<CourseEventModel> ();

        [Parameter]
        public EventCallback<List<CourseEventModel>> OnEventsGeneratedCallback { get; set; }

        /// <summary>
        /// Form state bound two-way to the inputs; it is created once per component instance and
        /// kept across renders.
        /// </summary>
        private GeneratorForm _generatorForm = new ();
        /// <summary>
        /// A course with no sessions yet defaults to 4 new ones and an existing schedule to 1 more.
        /// This runs once, so later changes to Events do not reset the count.
        /// </summary>
        protected override void OnInitialized()
        {
            _generatorForm.NumberOfEvents = Events.Any () ? 1 : 4;
        }

        private async Task GenerateEvents()
        {
            List<CourseEventModel> generatedEvents = new ();

            DateTime generationStartDate;

            if (Events.Any ())
            {
                // Uses the latest start, not the last item in collection order. SpecifyKind keeps
                // the clock time as is and only marks the kind as Unspecified.
                DateTime lastStart = Events.Max (x => x.Start);
                DateTime generationStartDateKindTemp = DateTime.SpecifyKind (lastStart, DateTimeKind.Unspecified);
                // The step in days is NumberOfPeriodsBetween times 1 for Day or 7 for Week, so a
                // gap of 2 weeks puts the first new session 14 days after the latest start.
                generationStartDate = generationStartDateKindTemp.AddDays (_generatorForm.NumberOfPeriodsBetween * (_generatorForm.PeriodType == GeneratorPeriodType.Day ? 1 : 7));
            }
            else
            {
                generationStartDate = DateTime.SpecifyKind(CourseModel.Start, DateTimeKind.Unspecified);
            }

            // A count of zero or less skips the loop and sends an empty list.
            for (int i = 0; i < _generatorForm.NumberOfEvents; i++)
            {
                // Offsets are multiples of the step from generationStartDate: 3 events every 2
                // weeks fall on days 0, 14 and 28.
                DateTime eventStart = generationStartDate.AddDays(i * _generatorForm.NumberOfPeriodsBetween * (_generatorForm.PeriodType == GeneratorPeriodType.Day ? 1 : 7));

                // End is Start plus CourseModel.Duration taken as minutes.
                CourseEventModel model = new ()
                {
                    Start = eventStart,
                    End = eventStart.AddMinutes(CourseModel.Duration),
                    // Numbering goes on after the existing sessions, which all start earlier.
                    Sequence = Events.Count + i + 1,
                    CourseId = CourseModel.Id,
                };

                generatedEvents.Add (model);
            }

            await OnEventsGeneratedCallback.InvokeAsync(generatedEvents);
        }

        /// <summary>
        /// The EditForm's EditContext is ignored; BuildGeneratorForm reads and writes
        /// _generatorForm directly.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditForm>(0);
            builder.AddAttribute(1, "Model", _generatorForm);
            builder.AddAttribute(2, "ChildContent", (RenderFragment<EditContext>)(context => BuildGeneratorForm));
            builder.CloseComponent();
        }

        private void BuildGeneratorForm(RenderTreeBuilder builder)
        {
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "form-group d-flex flex-row align-items-center");
            builder.AddMarkupContent(5, "<label class=\"col-form-label font-weight-bold mx-3\">Lisää</label>\n");

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "input-group input-group-sm");

            builder.OpenComponent<InputNumber<int>>(8);
            builder.AddAttribute(9, "class", "width-50 form-control form-control-sm");
            builder.AddAttribute(10, "Value", _generatorForm.NumberOfEvents);
            // Each ValueChanged writes straight into _generatorForm with no validation, so
            // GenerateEvents uses whatever the inputs hold.
            builder.AddAttribute(11, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _generatorForm.NumberOfEvents = value));
            builder.AddAttribute(12, "ValueExpression", (Expression<Func<int>>)(() => _generatorForm.NumberOfEvents));
            builder.CloseComponent();
            builder.AddMarkupContent(13, "\n");

            builder.AddMarkupContent(14, "<div class=\"input-group-prepend input-group-append\"><div class=\"input-group-text\">kertaa</div></div>\n");

            builder.OpenComponent<InputNumber<int>>(15);
            builder.AddAttribute(16, "class", "width-50 form-control form-control-sm");
            builder.AddAttribute(17, "Value", _generatorForm.NumberOfPeriodsBetween);
            builder.AddAttribute(18, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _generatorForm.NumberOfPeriodsBetween = value));
            builder.AddAttribute(19, "ValueExpression", (Expression<Func<int>>)(() => _generatorForm.NumberOfPeriodsBetween));
            builder.CloseComponent();
            builder.AddMarkupContent(20, "\n");

            // The options carry the enum values Day and Week, which InputSelect parses back into
            // GeneratorPeriodType.
            builder.OpenComponent<InputSelect<GeneratorPeriodType>>(21);
            builder.AddAttribute(22, "class", "form-control form-control-sm width-75");
            builder.AddAttribute(23, "Value", _generatorForm.PeriodType);
            builder.AddAttribute(24, "ValueChanged", EventCallback.Factory.Create<GeneratorPeriodType>(this, value => _generatorForm.PeriodType = value));
            builder.AddAttribute(25, "ValueExpression", (Expression<Func<GeneratorPeriodType>>)(() => _generatorForm.PeriodType));
            builder.AddAttribute(26, "ChildContent", (RenderFragment)(optionBuilder =>
            {
                optionBuilder.OpenElement(27, "option");
                optionBuilder.AddAttribute(28, "value", GeneratorPeriodType.Day);
                optionBuilder.AddMarkupContent(29, "päivän");
                optionBuilder.CloseElement();
                optionBuilder.AddMarkupContent(30, "\n");
                optionBuilder.OpenElement(31, "option");
                optionBuilder.AddAttribute(32, "value", GeneratorPeriodType.Week);
                optionBuilder.AddContent(33, "viikon");
                optionBuilder.CloseElement();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(34, "\n");

            builder.AddMarkupContent(35, "<div class=\"input-group-append\"><div class=\"input-group-text\">välein</div></div>\n");

            builder.OpenElement(36, "div");
            builder.AddAttribute(37, "class", "input-group-append");
            builder.OpenElement(38, "button");
            builder.AddAttribute(39, "class", "btn btn-primary");
            builder.AddAttribute(40, "type", "button");
            // Generation happens only on this click, and type="button" keeps the click from
            // submitting the EditForm.
            builder.AddAttribute(41, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, GenerateEvents));
            builder.AddContent(42, "NYT!");
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }
    }

    /// <summary>
    /// Defaults describe 4 sessions one week apart; OnInitialized may lower NumberOfEvents to 1.
    /// </summary>
    public class GeneratorForm
    {
        public int NumberOfEvents { get; set; } = 4;
        public int NumberOfPeriodsBetween { get; set; } = 1;
        /// <summary>
        /// PeriodType is a field rather than a property, but the binding lambdas read and write it
        /// the same way.
        /// </summary>
        public GeneratorPeriodType PeriodType = GeneratorPeriodType.Week;
    }
}
