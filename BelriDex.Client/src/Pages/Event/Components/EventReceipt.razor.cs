/*
 * Renders a receipt for one event. On initialization it loads the lesson pricings into a
 * dictionary keyed by Id. Each time parameters are set, it looks up the event's LessonPricingId
 * there, attaches the found pricing to the passed EventModel, and derives the item description and
 * VAT amount that the markup shows.
 */
using BelriDex.Client.Services;
using BelriDex.Shared.Models.Event;
using BelriDex.Shared.Models.Settings;
using Microsoft.AspNetCore.Components;
using System.Text;

namespace BelriDex.Client.Pages.Event.Components;

public partial class EventReceipt
{
    private string _productDescription;
    private decimal _vat;

    Dictionary<int, LessonPricingModel> _lessonPricingDict = new();

    [Inject]
    private IAppDataService _appDataService { get; set; } = null!;

    [Parameter]
    public string? EventReceiptId { get; set; }

    [Parameter]
    public EventModel EventModel { get; set; } = new();

    [Parameter]
    public TenantSettingModel TenantSettingModel { get; set; } = new();

    protected override async Task OnInitializedAsync()
    {
        // fetch lesson product information
        var prices = await _appDataService.GetLessonPricingsAsync(false);

        // ToDictionary throws if two pricings share an Id.
        _lessonPricingDict = prices.ToDictionary(k => k.Id);
    }

    protected override void OnParametersSet()
    {
        if (EventModel.LessonPricingId != null)
        { 
            LessonPricingModel product;

            // If the id is not in the dictionary, the description and VAT keep their earlier
            // values.
            if (_lessonPricingDict.TryGetValue(EventModel.LessonPricingId.Value, out product))
                {
                    EventModel.LessonPricing = product;

                    // build receipt item description
                    var costLine = new StringBuilder();
                    costLine.Append(EventModel.LessonPricing.Name);
                    costLine.Append(", ");
                    // For example, Name "Basic" with a count of 2 gives "Basic, 2 oppilasta",
                    // while a count of 1 gets no suffix.
                    costLine.Append($"{EventModel.ParticipantCount} oppilas");
                    if (EventModel.ParticipantCount > 1)
                        costLine.Append("ta");

                    _productDescription = costLine.ToString();

                    _vat = EventModel.Price - (EventModel.Price * 0.8064516129032258064516129032M);
                }
            }
    }
}
