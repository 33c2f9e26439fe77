/*
 * Forwards invoice requests to the shared API client through the base class helper
 * TryExecuteApiMethod, each with an English and a Finnish message. Bulk sends are async streams
 * that report progress after every successful API call and end at the first failed one, so a
 * consumer sees how far the work got.
 */
using Blazored.FluentValidation;

using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;

using Sotsera.Blazor.Toaster;

using BelriDex.Shared;
using BelriDex.Shared.ApiClient;
using BelriDex.Shared.Enums;
using BelriDex.Shared.Models.Invoice;

namespace BelriDex.Client.Services;

public class InvoiceService : BaseService, IInvoiceService
{
	/// <summary>
	/// Number of ids per resend call: 23 ids go out as pages of 10, 10 and 3.
	/// </summary>
	private const int PAGESIZE = 10;

	public InvoiceService(NavigationManager navigationManager,
	IBelriDexApiClient api,
	ILogger<InvoiceService> logger,
	IToaster toaster,
	IStringLocalizer<Global> localizer)
		: base(navigationManager, api, logger, toaster, localizer)
	{
	}

	public async ValueTask ChangeInvoiceStatusAsync(List<string> references, InvoiceStatusType status)
	{
		// All references go out in one call, with no paging.
		await TryExecuteApiMethod(() => Api.ChangeInvoiceStatusAsync(references, status), "Error while changing invoice statuses", "Laskujen päivitys ei onnistunut");
	}

	public async Task<ICollection<InvoiceListModel>> GetInvoicesAsync(DateTime start, DateTime end)
	{
		return await TryExecuteApiMethod<InvoiceListModel>(() => Api.GetInvoicesAsync(start, end), "Error while fetching invoices", "Laskujen haku ei onnistunut");
	}

	public async IAsyncEnumerable<int> ResendInvoicesAsync(List<int> invoiceIds)
	{
		// An empty list skips the loop, so the stream yields nothing.
		for (int i = 0; i * PAGESIZE < invoiceIds.Count; i++)
		{
			var page = invoiceIds.Skip(i * PAGESIZE).Take(PAGESIZE);

			if (await TryExecuteApiMethod(() => Api.ResendInvoicesAsync(page), "Error while resending invoices", "Laskujen uudelleen lähetys ei onnistunut"))
			{
				// Yields the size of this page, not a running total.
				yield return page.Count();
			}
			else
			{
				yield break;
			}
		}
	}

	/// <summary>
	/// The API has no reminder endpoint of its own, so a payment reminder is the invoice sent
	/// again to its recipient: pages of PAGESIZE ids go through the resend call, each yielding its
	/// count, and the first failed page ends the stream, as in ResendInvoicesAsync.
	/// </summary>
	public async IAsyncEnumerable<int> SendPaymentRemindersAsync(List<int> invoiceIds)
	{
		for (int i = 0; i * PAGESIZE < invoiceIds.Count; i++)
		{
			// ToList fixes the page once, so the ids sent and the count yielded come from the same
			// list.
			var page = invoiceIds.Skip(i * PAGESIZE).Take(PAGESIZE).ToList();

			if (await TryExecuteApiMethod(() => Api.ResendInvoicesAsync(page), "Error while sending payment reminders", "Maksumuistutusten lähetys ei onnistunut"))
			{
				yield return page.Count;
			}
			else
			{
				yield break;
			}
		}
	}

	public async IAsyncEnumerable<int> CreateInvoicesAsync(Dictionary<int, List<int>> participantIds)
	{
		// One API call per course, and courses after a failed call are not tried.
		foreach (var (courseId, participants) in participantIds)
		{
			if (await TryExecuteApiMethod(() => Api.CreateInvoicesAsync(courseId, participants), "Error while creating invoices", "Laskujen lähetys ei onnistunut"))
			{
				yield return courseId;
			}
			else
			{
				yield break;
			}
		}
	}
}
