/*
 * Declares invoice operations. The create, resend and reminder calls stream their results, while
 * listing and changing status are single calls.
 */
namespace BelriDex.Client.Services;

using BelriDex.Shared.Enums;
using BelriDex.Shared.Models.Invoice;

public interface IInvoiceService
{
    /// <summary>
    /// The dictionary maps an int key to lists of participant ids. The results stream back as ints
    /// one at a time instead of arriving as a finished collection.
    /// </summary>
    IAsyncEnumerable<int> CreateInvoicesAsync(Dictionary<int, List<int>> participantIds);
    IAsyncEnumerable<int> ResendInvoicesAsync(List<int> invoiceIds);
    IAsyncEnumerable<int> SendPaymentRemindersAsync(List<int> invoiceIds);
    Task<ICollection<InvoiceListModel>> GetInvoicesAsync(DateTime start, DateTime end);
    ValueTask ChangeInvoiceStatusAsync(List<string> references, InvoiceStatusType status);
}
