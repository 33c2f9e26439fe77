using BelriDex.Client.Services;
using BelriDex.Shared.Enums;
using BelriDex.Shared.Models.Invoice;
using BelriDex.Shared.Models.Settings;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace BelriDex.Client.Pages.Course;

/// <summary>
/// The current season's invoices. The administrator selects rows and sends those invoices again,
/// or sends payment reminders for the unpaid ones among them; the sends go in pages and the page
/// shows how far they got.
/// </summary>
[Authorize(Roles = "Administrator")]
[Route("/course/invoices")]
public partial class CourseInvoices
{
    [Inject] private IAppDataService AppDataService { get; set; } = null!;
    [Inject] private IInvoiceService InvoiceService { get; set; } = null!;

    private bool _loading;
    private SeasonModel? _season;
    private List<InvoiceListModel> _invoices = new();
    private HashSet<int> _selectedIds = new();
    private string? _progressText;

    private bool AllSelected => _invoices.Any() && _invoices.All(x => _selectedIds.Contains(x.InvoiceId));

    protected override async Task OnInitializedAsync()
    {
        _loading = true;
        _season = await AppDataService.GetCurrentSeasonAsync();
        await RefreshAsync();
    }

    private async Task RefreshAsync()
    {
        _loading = true;
        if (_season != null)
        {
            _invoices = (await InvoiceService.GetInvoicesAsync(_season.Start, _season.End))
                .OrderByDescending(x => x.InvoiceDate)
                .ThenBy(x => x.CourseName)
                .ToList();
        }
        _selectedIds.Clear();
        _loading = false;
    }

    /// <summary>
    /// An unpaid invoice past its due date shows as overdue.
    /// </summary>
    private static string StatusText(InvoiceListModel invoice) => invoice.Status switch
    {
        InvoiceStatusType.Paid => "Maksettu",
        InvoiceStatusType.Invoiced when invoice.DueDate.Date < DateTime.Today => "Erääntynyt",
        InvoiceStatusType.Invoiced => "Laskutettu",
        _ => "Laskuttamatta"
    };

    private void Select(InvoiceListModel invoice, bool selected)
    {
        if (selected) _selectedIds.Add(invoice.InvoiceId);
        else _selectedIds.Remove(invoice.InvoiceId);
    }

    private void SelectAll(bool selected)
    {
        _selectedIds = selected ? _invoices.Select(x => x.InvoiceId).ToHashSet() : new HashSet<int>();
    }

    private async Task ResendAsync()
    {
        await SendAsync(_selectedIds.ToList(), InvoiceService.ResendInvoicesAsync, "Laskuja lähetetty");
    }

    /// <summary>
    /// Reminders go only to the selected invoices that are not paid.
    /// </summary>
    private async Task SendRemindersAsync()
    {
        var ids = _invoices
            .Where(x => _selectedIds.Contains(x.InvoiceId) && x.Status != InvoiceStatusType.Paid)
            .Select(x => x.InvoiceId)
            .ToList();
        await SendAsync(ids, InvoiceService.SendPaymentRemindersAsync, "Maksumuistutuksia lähetetty");
    }

    /// <summary>
    /// Adds up the counts the service streams back, one per page sent, and shows the sum.
    /// </summary>
    private async Task SendAsync(List<int> ids, Func<List<int>, IAsyncEnumerable<int>> send, string text)
    {
        _loading = true;
        var sent = 0;
        _progressText = $"{text} {sent} / {ids.Count}";
        await foreach (var count in send(ids))
        {
            sent += count;
            _progressText = $"{text} {sent} / {ids.Count}";
            StateHasChanged();
        }
        await RefreshAsync();
    }
}
