/*
 * Tenant colour settings page: on load it fetches the tenant setting and lesson pricings, then
 * builds one lesson colour row for each enabled discipline and four rows for non-lesson event
 * types. Colour edits change only the in-memory tenant model. SaveAsync sends that whole model to
 * the server. GetEventModel builds a sample event from a given type and discipline, priced with
 * the default lesson pricing.
 */
using BelriDex.Client.Utils;
using BelriDex.Client.Services;
using BelriDex.Shared.Enums;
using BelriDex.Shared.Models.Event;
using BelriDex.Shared.Models.Settings;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using System.Drawing;

namespace BelriDex.Client.Pages.Setting;

[Route("/settings/colors")]
public partial class Colors
{
    private TenantSettingModel _tenantSettingModel = new();
    private ICollection<LessonPricingModel> _lessonPricings = new List<LessonPricingModel>();
    private bool _loading;
    private List<ColorModel> _disciplineColors = new();
    private List<ColorModel> _eventColors = new();
    /// <summary>
    /// Preset palette; each string is a hex colour with a leading '#'.
    /// </summary>
    private string[] _defaultColors = new[] { "#9e0142", "#d53e4f", "#f46d43", "#fdae61", "#fee08b", "#e6f598", "#abdda4", "#66c2a5", "#3288bd", "#5e4fa2" };

    [Inject] private IAppDataService AppDataService { get; set; }

    protected override async Task OnInitializedAsync()
    {
        _loading = true;
        _tenantSettingModel = await AppDataService.GetTenantSettingAsync(true);
        _lessonPricings = await AppDataService.GetLessonPricingsAsync(false);
        // Each row starts from the tenant's current lesson colour for its discipline. With no
        // enabled disciplines, the list is empty.
        _disciplineColors = _tenantSettingModel.GetEnabledDisciplineTypes().Select(x => new ColorModel()
        {
            Discipline = x,
            Body = _tenantSettingModel.EventColor(EventType.Lesson, x),
        }).ToList();
        // All four rows share one fixed discipline, and only Event differs. Body is not set here,
        // so each row keeps the ColorModel default.
        _eventColors = new List<ColorModel>() { new() { Discipline = DisciplineType.AerobicFitness, Event = EventType.Other },
            new() { Discipline = DisciplineType.AerobicFitness, Event = EventType.Temporal },
            new() { Discipline = DisciplineType.AerobicFitness, Event = EventType.Workshop },
            new() { Discipline = DisciplineType.AerobicFitness, Event = EventType.Competition },
        };
        _loading = false;
    }

    /// <summary>
    /// Changes stay local until SaveAsync sends the whole model, so leaving without saving drops
    /// them.
    /// </summary>
    private Task OnColorChanged(string color, EventType eventType, DisciplineType disciplineType)
    {
        _tenantSettingModel.SetEventColor(color, eventType, disciplineType);
        return Task.CompletedTask;
    }

    private EventModel GetEventModel(EventType eventType, DisciplineType discipline)
    {
        // SingleOrDefault gives null when no pricing is marked default and throws when more than
        // one is.
        var lessonPricing = _lessonPricings.SingleOrDefault(x => x.IsDefault);
        // Today's date at noon local time, so the sample event always starts at 12:00 whatever
        // hour the page opens.
        var dateTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 12, 00, 0, 0);
        return new EventModel()
        {
            Discipline = discipline,
            CustomerName = "Malli Asiakas",
            CustomerPhone = "040-1234567",
            Start = dateTime,
            LessonPricing = lessonPricing,
            Participants = new()
            {
                new()
                {
                    Adult = false,
                    Age = 10,
                    Name = "Malli Oppilas"
                }
            },
            IsPaid = true,
            Description = "Lorem ipsum dolor sit amet",
            Type = eventType
        };
    }

    private async Task SaveAsync()
    {
        _loading = true;
        // Replaces the local model with the server's returned copy, so the pickers and previews
        // then show the saved values. A failed save gives null, and the chosen colours stay.
        _tenantSettingModel = await AppDataService.UpdateTenantSettingAsync(_tenantSettingModel) ?? _tenantSettingModel;
        _loading = false;
    }
}

public class ColorModel
{
    public DisciplineType Discipline { get; set; }
    public EventType Event { get; set; }
    /// <summary>
    /// Any row not given a Body falls back to blue.
    /// </summary>
    public string Body { get; set; } = ColorExtensions.ToHexString(Color.Blue);
}
