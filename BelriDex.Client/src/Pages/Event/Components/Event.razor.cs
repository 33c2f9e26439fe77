using BelriDex.Shared.Models.Event;
using BelriDex.Shared.Models.Settings;
using BlazorComponentUtilities;
using Microsoft.AspNetCore.Components;

namespace BelriDex.Client.Pages.Event.Components;

/// <summary>
/// One event as a coloured box: time, icon, customer or label, participants and comment. The
/// colour comes from the cascaded tenant settings for the event's type and discipline; Style
/// places the box (the grid passes an absolute position).
/// </summary>
public partial class Event
{
    [Parameter]
    public EventModel EventModel { get; set; } = new();

    [Parameter]
    public string? Style { get; set; }

    [Parameter]
    public EventCallback<EventModel> OnEventClickCallback { get; set; }

    [CascadingParameter]
    public TenantSettingModel? TenantSetting { get; set; }

    /// <summary>
    /// Falls back to white when the tenant has no colour for this kind of event.
    /// </summary>
    private string Color
    {
        get
        {
            var color = TenantSetting?.EventColor(EventModel.Type, EventModel.Discipline);
            return string.IsNullOrEmpty(color) ? "#FFFFFF" : color;
        }
    }

    /// <summary>
    /// A lesson shows its customer; other events their short label, else their title.
    /// </summary>
    private string? Heading =>
        !string.IsNullOrEmpty(EventModel.CustomerName) ? EventModel.CustomerName
        : !string.IsNullOrEmpty(EventModel.Abbreviation) ? EventModel.Abbreviation
        : EventModel.Title;

    private string Tooltip => $"{EventModel.Start:HH\\:mm}–{EventModel.End:HH\\:mm} {Heading}";

    private string CssStyle => new StyleBuilder()
        .AddStyle("background-color", Color)
        .AddStyle("border", "1px solid rgba(0,0,0,0.3)")
        .AddStyle("border-radius", "4px")
        .AddStyle("padding", "2px 4px")
        .AddStyle("font-size", "0.8rem")
        .AddStyle("cursor", "pointer", when: OnEventClickCallback.HasDelegate)
        .Build() + Style;

    private async Task OnClickAsync()
    {
        await OnEventClickCallback.InvokeAsync(EventModel);
    }
}
