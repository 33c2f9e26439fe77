/*
 * Shows a sales summary for one day: the total of that day's events, a VAT share, and optional
 * breakdowns by instructor group and by payment method. On start it loads tenant settings and
 * instructors once, then loads the events for today. Each date the navigator reports goes through
 * RefreshDataAsync, which reloads the events and rebuilds both breakdowns. The render tree reads
 * that shared state, and _loading controls a loading overlay while data is fetched.
 */
using Blazorise;
using Blazorise.Icons.FontAwesome;
using BelriDex.Client.Services;
using BelriDex.Client.Shared.Components;
using BelriDex.Client.Shared.Components.NavigatorBar;
using BelriDex.Shared.Enums;
using BelriDex.Shared.Models.Event;
using BelriDex.Shared.Models.Settings;
using BelriDex.Shared.Models.User;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace BelriDex.Client.Pages.Report.Sales;

[Microsoft.AspNetCore.Authorization.Authorize]
[Route("/reports/daily")]
public class DailyReport : ComponentBase
{
    [Inject] private IEventService EventService { get; set; }
    [Inject] private IAppDataService AppDataService { get; set; }
    [Inject] private IInstructorService InstructorService { get; set; }

    /// <summary>
    /// The day currently shown; it starts at today and is replaced by each date the navigator
    /// reports.
    /// </summary>
    private DateTime _date = DateTime.Today;
    private ICollection<EventModel> _events = new List<EventModel>();
    private Dictionary<int, InstructorModel> _instDict = new();
    private TenantSettingModel _tenantSettings = new();
    /// <summary>
    /// Both grouping dictionaries are rebuilt in RefreshDataAsync from _events, so they stay in
    /// step with the events of _date; they stay empty when the matching tenant setting is off or
    /// lists no items.
    /// </summary>
    private Dictionary<string, decimal> _instructorGroupedSales = new();
    private Dictionary<string, decimal> _paymentMethodGroupedSales = new();

    private bool _loading = false;

    /// <summary>
    /// Tenant settings and instructors load once. Events load for today here (the navigator reports
    /// only the dates the user picks) and then for each date the navigator reports.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        // _loading is set before the first await so the first render, which Blazor runs when this
        // method first yields, already shows the Loading overlay.
        _loading = true;
        // Settings must be loaded before RefreshDataAsync, because both grouping methods read them
        // to decide whether to group at all.
        _tenantSettings = await AppDataService.GetTenantSettingAsync(false);
        _instDict = await InstructorService.GetInstructorDict();
        await RefreshDataAsync(_date);
    }

    private async Task RefreshDataAsync(DateTime date)
    {
        _loading = true;
        _date = date;
        // The new list replaces the previous day's events entirely; the groupings below read
        // _events, so they must run after this assignment.
        _events = await EventService.GetEventsAsync(_date, false);

        _instructorGroupedSales = InstructorGroupedSales();
        _paymentMethodGroupedSales = PaymentMethodGroupedSales();

        _loading = false;
    }

    /// <summary>
    /// Total and Vat are not cached with the groupings; they are recomputed from _events on every
    /// read, which means on every render.
    /// </summary>
    private decimal Total => _events.Sum(x => x.Price);
    /// <summary>
    /// Subtracts the sum of each price scaled by a fixed factor from Total; because the scaling is
    /// linear, this equals Total times one minus the factor.
    /// </summary>
    private decimal Vat => Total - (_events.Sum(x => 0.8064516129032258064516129032m * x.Price));

    private Dictionary<string, decimal> InstructorGroupedSales()
    {
        if (!_tenantSettings.InstructorGroupingEnabled) return new Dictionary<string, decimal>();
        if (!_tenantSettings.InstructorGroupItems.Any()) return new Dictionary<string, decimal>();

        // Only lesson and product bookings count; each one is labelled by its instructor's group,
        // a null group falls under the fallback label, and prices are summed per label.
        return _events
            .Where(x => x.Type == EventType.LessonBooking || x.Type == EventType.ProductBooking)
            .Select(x => new { Group = _instDict[x.InstructorId].Group ?? "Muu / ei tiedossa", x.Price })
            .GroupBy(k => k.Group)
            .Select(z => new { Key = z.Key, Price = z.Sum(a => a.Price) })
            .ToDictionary(k => k.Key, v => v.Price);
    }

    private Dictionary<string, decimal> PaymentMethodGroupedSales()
    {
        if (!_tenantSettings.PaymentMethodsEnabled) return new Dictionary<string, decimal>();
        if (!_tenantSettings.PaymentMethodsItems.Any()) return new Dictionary<string, decimal>();

        // Events with a null payment method form a group of their own, which gets the fallback
        // label as its key before the prices are summed.
        return _events
            .Where(x => x.Type == EventType.LessonBooking || x.Type == EventType.ProductBooking)
            .GroupBy(k => k.PaymentMethod)
            .Select(x => new { Key = x.Key ?? "Muu, ei tiedossa", Price = x.Sum(z => z.Price) })
            .ToDictionary(k => k.Key, v => v.Price);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The overlay sits outside the container and follows _loading, which RefreshDataAsync
        // clears once the data has loaded.
        builder.OpenComponent<Loading>(0);
        builder.AddAttribute(1, "Visible", _loading);
        builder.CloseComponent();

        builder.OpenComponent<Container>(2);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<NavigatorBar>(4);
            // The navigator always starts at today regardless of _date. Its changes go to
            // RefreshDataAsync, and because the callback targets this component, Blazor re-renders
            // it while the load is pending and again once it completes.
            content.AddAttribute(5, "InitialDate", DateTime.Today);
            content.AddAttribute(6, "OnDateChanged", EventCallback.Factory.Create<DateTime>(this, RefreshDataAsync));
            content.CloseComponent();

            content.OpenElement(7, "h3");
            content.AddContent(8, "Päivämäärä: ");
            content.AddContent(9, _date.ToString("d"));
            content.CloseElement();

            content.AddMarkupContent(10, "<h5 class=\"mt-3\">Hiihtokoulumyynti</h5>");
            content.OpenComponent<ListGroup>(11);
            content.AddAttribute(12, "ChildContent", (RenderFragment)(list =>
            {
                RenderSalesRow(list, "Hiihtokoulumyynti", Total);
                RenderSalesRow(list, "Alv 24% osuus", Vat);
            }));
            content.CloseComponent();

            // The section shows whenever the flag is on, even when the dictionary is empty because
            // the tenant lists no group items, so the heading can appear with no rows.
            if (_tenantSettings.InstructorGroupingEnabled)
            {
                content.AddMarkupContent(13, "<h5 class=\"mt-3\">Hiihtokoulumyynti opettajaryhmittäin</h5>");
                content.OpenComponent<ListGroup>(14);
                content.AddAttribute(15, "ChildContent", (RenderFragment)(list =>
                {
                    foreach (var (group, euros) in _instructorGroupedSales)
                    {
                        RenderSalesRow(list, group, euros);
                    }
                }));
                content.CloseComponent();
            }

            if (_tenantSettings.PaymentMethodsEnabled)
            {
                content.AddMarkupContent(16, "<h5 class=\"mt-3\">Hiihtokoulumyynti maksutavoittain</h5>");
                content.OpenComponent<ListGroup>(17);
                content.AddAttribute(18, "ChildContent", (RenderFragment)(list =>
                {
                    foreach (var (group, euros) in _paymentMethodGroupedSales)
                    {
                        RenderSalesRow(list, group, euros);
                    }
                }));
                content.CloseComponent();
            }
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Puts the label on the left and the amount on the right, formatted with the current culture's
    /// currency format. Every call reuses sequence numbers 0 to 8 inside the caller's fragment, the
    /// same way Blazor handles repeated frames in a loop.
    /// </summary>
    private static void RenderSalesRow(RenderTreeBuilder builder, string label, decimal amount)
    {
        builder.OpenComponent<ListGroupItem>(0);
        builder.AddAttribute(1, "Flex", Flex.JustifyContent.Between);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(item =>
        {
            item.OpenComponent<Div>(3);
            item.AddAttribute(4, "ChildContent", (RenderFragment)(cell => cell.AddContent(5, label)));
            item.CloseComponent();

            item.OpenComponent<Div>(6);
            item.AddAttribute(7, "ChildContent", (RenderFragment)(cell => cell.AddContent(8, amount.ToString("C"))));
            item.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
