using System.Globalization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace BelriDex.Client.Shared.Components.NavigatorBar;

/// <summary>
/// Date navigation bar: previous / today / next buttons, a date field and the weekday name,
/// followed by AfterDatePicker. Every change reports the new date (midnight) through
/// OnDateChanged. The bar keeps its own date; InitialDate only sets it at start and whenever the
/// parent passes a different InitialDate.
/// </summary>
public class NavigatorBar : ComponentBase
{
    private DateTime _date;
    private DateTime? _initialDate;

    [Parameter]
    public DateTime InitialDate { get; set; } = DateTime.Today;

    [Parameter]
    public EventCallback<DateTime> OnDateChanged { get; set; }

    /// <summary>
    /// Days moved by the previous and next buttons, e.g. 7 in a week view.
    /// </summary>
    [Parameter]
    public int Step { get; set; } = 1;

    /// <summary>
    /// Extra controls shown after the date field, such as a day/week switch.
    /// </summary>
    [Parameter]
    public RenderFragment? AfterDatePicker { get; set; }

    protected override void OnParametersSet()
    {
        if (_initialDate != InitialDate)
        {
            _initialDate = InitialDate;
            _date = InitialDate.Date;
        }
    }

    private async Task ChangeDateAsync(DateTime date)
    {
        _date = date.Date;
        await OnDateChanged.InvokeAsync(_date);
    }

    private Task PreviousAsync() => ChangeDateAsync(_date.AddDays(-Math.Max(1, Step)));

    private Task NextAsync() => ChangeDateAsync(_date.AddDays(Math.Max(1, Step)));

    private Task TodayAsync() => ChangeDateAsync(DateTime.Today);

    /// <summary>
    /// The date field sends "yyyy-MM-dd"; an emptied or unreadable field changes nothing.
    /// </summary>
    private async Task OnDateInputAsync(ChangeEventArgs args)
    {
        if (DateTime.TryParseExact(args.Value?.ToString(), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
        {
            await ChangeDateAsync(date);
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex flex-wrap align-items-center my-2");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "btn-group mr-2 mb-1");
        RenderButton(builder, 4, PreviousAsync, "Edellinen", "<i class=\"fas fa-chevron-left\"></i>");
        RenderButton(builder, 5, TodayAsync, "Tänään", "Tänään");
        RenderButton(builder, 6, NextAsync, "Seuraava", "<i class=\"fas fa-chevron-right\"></i>");
        builder.CloseElement();

        builder.OpenElement(7, "input");
        builder.AddAttribute(8, "type", "date");
        builder.AddAttribute(9, "class", "form-control width-150 mr-2 mb-1");
        builder.AddAttribute(10, "value", _date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
        builder.AddAttribute(11, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnDateInputAsync));
        builder.CloseElement();

        builder.OpenElement(12, "span");
        builder.AddAttribute(13, "class", "mr-2 mb-1 text-capitalize");
        builder.AddContent(14, _date.ToString("dddd", CultureInfo.CurrentCulture));
        builder.CloseElement();

        if (AfterDatePicker != null)
        {
            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "mb-1");
            builder.AddContent(17, AfterDatePicker);
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    private void RenderButton(RenderTreeBuilder builder, int sequence, Func<Task> onClick, string title, string content)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "button");
        builder.AddAttribute(1, "type", "button");
        builder.AddAttribute(2, "class", "btn btn-outline-secondary");
        builder.AddAttribute(3, "title", title);
        builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
        builder.AddMarkupContent(5, content);
        builder.CloseElement();
        builder.CloseRegion();
    }
}
