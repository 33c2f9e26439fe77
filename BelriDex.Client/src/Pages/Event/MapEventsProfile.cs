using AutoMapper;
using BelriDex.Client.Pages.Event.Components;
using BelriDex.Shared.Models.Event;

namespace BelriDex.Client.Pages.Event;

/// <summary>
/// AutoMapper profile for the event copies and forms: an event copied into a new event (the
/// clipboard and the update call), into the create request, and to and from the lesson and
/// other-work edit forms. Every map builds a new object; participants are copied too, so edits to
/// a copy never reach the original.
/// </summary>
public class MapEventsProfile : Profile
{
    public MapEventsProfile()
    {
        // IsAdult is Adult as text, so copying Adult is enough.
        CreateMap<ParticipantModel, ParticipantModel>()
            .ForMember(x => x.IsAdult, o => o.Ignore());

        CreateMap<EventModel, EventModel>();
        CreateMap<EventModel, CreateEventModel>();
        // The form is an EventModel too; these maps keep its form-only members out of the copy.
        CreateMap<EditEventForm, EventModel>();
        CreateMap<EditEventForm, CreateEventModel>();

        // A new lesson gets its length and price from the pricing it was opened with.
        CreateMap<EventModel, EditEventForm>()
            .ForMember(x => x.StartTime, o => o.Ignore())
            .ForMember(x => x.LessonPricingIdWrap, o => o.Ignore())
            .ForMember(x => x.OverridePriceWrapper, o => o.Ignore())
            .ForMember(x => x.LessonPricingModels, o => o.Ignore())
            .AfterMap((_, form) =>
            {
                // A new lesson from the calendar carries its pricing without the id; the id is
                // what EventModal looks the pricing up by.
                form.LessonPricingId ??= form.LessonPricing?.Id;
                if (form.New)
                {
                    form.ApplyPricing();
                }
            });

        // Other work keeps its day and clock times apart in the form; an end time before the
        // start time stays on the same day.
        CreateMap<EventModel, OtherWorkForm>()
            .ForMember(x => x.Date, o => o.MapFrom(e => e.Start.Date))
            .ForMember(x => x.StartTime, o => o.MapFrom(e => e.Start.TimeOfDay))
            .ForMember(x => x.EndTime, o => o.MapFrom(e => e.End.TimeOfDay));
        CreateMap<OtherWorkForm, EventModel>(MemberList.Source)
            .ForMember(x => x.Start, o => o.MapFrom(f => f.Date.Date.Add(f.StartTime)))
            .ForMember(x => x.End, o => o.MapFrom(f => f.Date.Date.Add(f.EndTime)))
            .ForSourceMember(f => f.Date, o => o.DoNotValidate())
            .ForSourceMember(f => f.StartTime, o => o.DoNotValidate())
            .ForSourceMember(f => f.EndTime, o => o.DoNotValidate());
    }
}
