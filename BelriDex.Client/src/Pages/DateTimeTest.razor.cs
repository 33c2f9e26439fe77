/*
 * A test page, rendered by hand, shows how date values move between a navigator bar, a day-count
 * selector, a checkbox and an edit form. The page's four fields hold all state. Render methods
 * read them, and the event callbacks write them; each callback is created with this page as its
 * receiver, so the page re-renders after a handler runs. The list shows the current values in
 * round-trip format, which includes the time kind. StartTime has no storage of its own: it is read
 * from TheDate, and setting it rewrites TheDate's time of day.
 */
using System.Linq.Expressions;
using Blazorise;
using BelriDex.Client.Shared.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using NavigatorBarComponent = BelriDex.Client.Shared.Components.NavigatorBar.NavigatorBar;

namespace BelriDex.Client.Pages;

/// <summary>
/// Only authorized users can reach this route.
/// </summary>
[Microsoft.AspNetCore.Authorization.Authorize]
[Route("/datetimetest")]
public class DateTimeTest : ComponentBase
{
    /// <summary>
    /// Starts at 1, the first button's value, so that button renders as selected at first.
    /// </summary>
    private int _dayCount = 1;
    /// <summary>
    /// Starts false, which keeps every date picker disabled. The checkbox has no checked attribute,
    /// so it also starts unchecked, matching this value.
    /// </summary>
    private bool _editing = false;
    /// <summary>
    /// Stays DateTime.MinValue until the navigator raises OnDateChanged.
    /// </summary>
    DateTime NaviDate;
    private FooForm _fooForm = new();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, "<h3>DateTimeTest</h3>\n\n");

        builder.OpenComponent<NavigatorBarComponent>(1);
        builder.AddAttribute(2, "InitialDate", DateTime.Today);
        builder.AddAttribute(3, "OnDateChanged", EventCallback.Factory.Create<DateTime>(this, OnNavigatorDateChanged));
        // This method is passed as a fragment, so the navigator bar renders the day-count buttons
        // at its own position.
        builder.AddAttribute(4, "AfterDatePicker", (RenderFragment)RenderDayCountButtons);
        builder.CloseComponent();

        builder.OpenElement(10, "ul");
        RenderListItem(builder, 20, "DateTime.Today: ", DateTime.Today.ToString("O"));
        RenderListItem(builder, 30, "NaviDate: ", NaviDate.ToString("O"));
        RenderListItem(builder, 40, "FooForm.TheDate: ", _fooForm.TheDate.ToString("O"));
        RenderListItem(builder, 50, "DayCount: ", _dayCount);

        builder.OpenElement(60, "li");
        builder.OpenElement(61, "input");
        builder.AddAttribute(62, "type", "checkbox");
        builder.AddAttribute(63, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, args => Toggle(args.Value)));
        builder.CloseElement();
        builder.CloseElement();
        // This closes the ul that contains the checkbox item.
        builder.CloseElement();

        builder.OpenComponent<EditForm>(70);
        builder.AddAttribute(71, "Model", _fooForm);
        // The lambda ignores the EditContext and returns the method group as the form body.
        builder.AddAttribute(72, "ChildContent", (RenderFragment<EditContext>)(context => RenderFooForm));
        builder.CloseComponent();
    }

    /// <summary>
    /// The item takes sequence, sequence+1 and sequence+2. Callers step by 10, so items never share
    /// numbers.
    /// </summary>
    private static void RenderListItem(RenderTreeBuilder builder, int sequence, string label, object value)
    {
        builder.OpenElement(sequence, "li");
        builder.AddContent(sequence + 1, label);
        builder.AddContent(sequence + 2, value);
        builder.CloseElement();
    }

    private void RenderDayCountButtons(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "btn-group btn-group-toggle");
        builder.AddAttribute(2, "data-toggle", "buttons");
        RenderDayCountButton(builder, 1, "fas fa-calendar-day");
        RenderDayCountButton(builder, 7, "fas fa-calendar-week");
        RenderDayCountButton(builder, 31, "fas fa-calendar");
        builder.CloseElement();
    }

    private void RenderDayCountButton(RenderTreeBuilder builder, int days, string iconClass)
    {
        bool selected = _dayCount == days;

        // The region gives each button its own numbering scope, so all three calls can reuse the
        // same numbers from 0 to 8.
        builder.OpenRegion(days);
        builder.OpenElement(0, "label");
        builder.AddAttribute(1, "class", "btn btn-secondary " + (selected ? "active" : ""));
        builder.OpenElement(2, "input");
        builder.AddAttribute(3, "type", "radio");
        builder.AddAttribute(4, "value", days.ToString());
        builder.AddAttribute(5, "name", "DayCount");
        // Only the selected button gets "checked"; false leaves the attribute off.
        builder.AddAttribute(6, "checked", selected);
        // The radio's value string, such as "7", arrives in args.Value and is parsed by
        // OnDayCountChanged.
        builder.AddAttribute(7, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, args => OnDayCountChanged(args.Value)));
        builder.CloseElement();
        builder.AddMarkupContent(8, "<i class=\"" + iconClass + "\"></i>");
        builder.CloseElement();
        builder.CloseRegion();
    }

    private void RenderFooForm(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TimePicker2>(0);
        builder.AddAttribute(1, "class", "form-control form-control-sm");
        builder.AddAttribute(2, "Value", _fooForm.StartTime);
        builder.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { _fooForm.StartTime = value; }));
        builder.AddAttribute(4, "ValueExpression", (Expression<Func<string>>)(() => _fooForm.StartTime));
        builder.CloseComponent();

        // Pickers start at 10, 20 and 30. Each one uses at most sequence+6, so their ranges never
        // overlap.
        RenderDatePicker(builder, 10, _fooForm.TheDate, value => { _fooForm.TheDate = value; }, () => _fooForm.TheDate, true);
        RenderDatePicker(builder, 20, _fooForm.A, value => { _fooForm.A = value; }, () => _fooForm.A, false);
        RenderDatePicker(builder, 30, _fooForm.B, value => { _fooForm.B = value; }, () => _fooForm.B, false);

        // Prints the editing flag as text.
        builder.AddContent(40, _editing);
    }

    private void RenderDatePicker(RenderTreeBuilder builder, int sequence, DateTime date, Action<DateTime> setDate,
        Expression<Func<DateTime>> dateExpression, bool small)
    {
        builder.OpenComponent<DatePicker<DateTime>>(sequence);
        builder.AddAttribute(sequence + 1, "class", "width-100");
        builder.AddAttribute(sequence + 2, "Disabled", !_editing);
        if (small)
        {
            // When small is false, sequence+3 is skipped; gaps in sequence numbers are allowed.
            builder.AddAttribute(sequence + 3, "Small", "true");
        }
        builder.AddAttribute(sequence + 4, "Date", date);
        // DateChanged and DateExpression together give two-way binding. The expression lets the
        // EditForm know which model field it is.
        builder.AddAttribute(sequence + 5, "DateChanged", EventCallback.Factory.Create<DateTime>(this, setDate));
        builder.AddAttribute(sequence + 6, "DateExpression", dateExpression);
        builder.CloseComponent();
    }

    private void OnNavigatorDateChanged(DateTime dateTime)
    {
        NaviDate = dateTime;
    }

    void OnDayCountChanged(object value)
    {
        // Input that is not numeric leaves the current count unchanged.
        if (int.TryParse(value.ToString(), out var count))
        {
            _dayCount = count;
        }
    }

    void Toggle(object value)
    {
        _editing = (bool)value;
    }

    class FooForm
    {
        /// <summary>
        /// A and TheDate start at midnight today, while B also keeps the current time.
        /// </summary>
        public DateTime A { get; set; } = DateTime.Today;
        public DateTime B { get; set; } = DateTime.Now;
        public DateTime TheDate { get; set; } = DateTime.Today;

        public string StartTime
        {
            // This uses a 24-hour format: a TheDate of 14:05 reads as "14:05".
            get => TheDate.ToString(@"HH\:mm");
            set => SetStart(TheDate, value);
        }

        void SetStart(DateTime date, string value)
        {
            // On a parse such as "9:30", the result is TheDate's date plus 9 h 30 m. When parsing
            // fails, TheDate is assigned back unchanged.
            TheDate = (TimeSpan.TryParseExact(value, @"h\:mm", System.Globalization.CultureInfo.InvariantCulture, out TimeSpan timeOfDay)
                ? date.Date.Add(timeOfDay)
                : date);
        }
    }
}
