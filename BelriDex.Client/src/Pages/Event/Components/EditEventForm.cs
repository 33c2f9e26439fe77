using System.Globalization;
using BelriDex.Shared.Models.Event;
using BelriDex.Shared.Models.Settings;

namespace BelriDex.Client.Pages.Event.Components;

/// <summary>
/// Edit form of a lesson booking. The chosen lesson pricing fixes the length (End = Start +
/// Duration) and, unless the price is overridden, the price: BasePrice plus AdditionalCost for
/// every participant after the first. Participants of a saved event are only marked Deleted, so
/// the update removes them; new ones leave the list at once.
/// </summary>
public class EditEventForm : EventModel
{
    /// <summary>
    /// The pricings LessonPricingIdWrap chooses from.
    /// </summary>
    public List<LessonPricingModel> LessonPricingModels { get; set; } = new();

    /// <summary>
    /// Start time as "HH:mm". Setting it keeps the day and moves the end with it.
    /// </summary>
    public string StartTime
    {
        get => Start.ToString("HH:mm", CultureInfo.InvariantCulture);
        set
        {
            if (!TimeSpan.TryParseExact(value, @"h\:mm", CultureInfo.InvariantCulture, out var time))
            {
                return;
            }
            var length = End > Start ? End - Start : TimeSpan.Zero;
            Start = Start.Date.Add(time);
            End = Start.Add(length);
        }
    }

    /// <summary>
    /// End time as "HH:mm"; it follows from the start and the pricing.
    /// </summary>
    public string EndTime => End.ToString("HH:mm", CultureInfo.InvariantCulture);

    /// <summary>
    /// Id of the chosen pricing, 0 when none. Setting it picks the pricing from
    /// LessonPricingModels and applies its length and price.
    /// </summary>
    public int LessonPricingIdWrap
    {
        get => LessonPricing?.Id ?? 0;
        set
        {
            LessonPricing = LessonPricingModels.SingleOrDefault(x => x.Id == value);
            LessonPricingId = LessonPricing?.Id;
            ApplyPricing();
        }
    }

    /// <summary>
    /// "Muu hinta": while on, the price is the one typed in; turning it off computes it again.
    /// </summary>
    public bool OverridePriceWrapper
    {
        get => OverridePrice;
        set
        {
            OverridePrice = value;
            ApplyPricing();
        }
    }

    /// <summary>
    /// Participants not marked Deleted.
    /// </summary>
    public int ActiveParticipantCount => Participants.Count(x => !x.Deleted);

    /// <summary>
    /// True when the pricing has a MaxPax and that many participants are already in.
    /// </summary>
    public bool IsEventFull()
    {
        return LessonPricing is not null && LessonPricing.MaxPax > 0 && ActiveParticipantCount >= LessonPricing.MaxPax;
    }

    /// <summary>
    /// Adds an empty participant row.
    /// </summary>
    public void AddParticipant()
    {
        AddParticipant(new ParticipantModel { EventId = Id });
    }

    /// <summary>
    /// Adds the participant unless the event is full, then updates the price.
    /// </summary>
    public void AddParticipant(ParticipantModel participant)
    {
        if (IsEventFull())
        {
            return;
        }
        Participants.Add(participant);
        ApplyPricing();
    }

    /// <summary>
    /// A participant that was never saved (Id 0) leaves the list; a saved one is marked Deleted.
    /// </summary>
    public void RemoveParticipant(ParticipantModel participant)
    {
        if (participant.Id == 0)
        {
            Participants.Remove(participant);
        }
        else
        {
            participant.Deleted = true;
        }
        ApplyPricing();
    }

    /// <summary>
    /// Sets End from the pricing's Duration (when it has one) and, unless the price is overridden,
    /// the price from the pricing and the participant count. Without a pricing nothing changes.
    /// </summary>
    public void ApplyPricing()
    {
        if (LessonPricing is null)
        {
            return;
        }
        if (LessonPricing.Duration > 0)
        {
            End = Start.AddMinutes(LessonPricing.Duration);
        }
        if (!OverridePrice)
        {
            Price = LessonPricing.BasePrice + LessonPricing.AdditionalCost * Math.Max(0, ActiveParticipantCount - 1);
        }
    }
}
