/*
 * Loads, saves and moves calendar events for the Blazor client. The day and instructor queries
 * pass their results through EnsureLessonPricings, which keeps a dictionary of lesson pricings by
 * id across calls, and then set each event's LessonPricing object from that dictionary; the plain
 * range query skips this step. UpsertEventAsync chooses between create and update from the event's
 * Id. The copy, cut and paste methods share the event held by the injected clipboard service,
 * which PasteEventAsync retimes, saves through UpsertEventAsync and then clears.
 */
using AutoMapper;
using BelriDex.Shared;
using BelriDex.Shared.ApiClient;
using BelriDex.Shared.Enums;
using BelriDex.Shared.Models.Event;
using BelriDex.Shared.Models.Settings;
using BelriDex.Shared.Models.User;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Sotsera.Blazor.Toaster;

namespace BelriDex.Client.Services
{
    public class EventService : BaseService, IEventService
    {
        private IAppDataService _appDataService;
        private IMapper _mapper;
        /// <summary>
        /// Filled by EnsureLessonPricings on first use, and fetched anew when loaded events name a
        /// pricing it lacks, such as one created after the first load.
        /// </summary>
        private Dictionary<int, LessonPricingModel>? _lessonPricingModels;
        private IClipboardService _clipboardService;

        /// <summary>
        /// True when the clipboard holds an event; PasteEventAsync and CanPasteEvent read that
        /// event directly, so they need this to be true.
        /// </summary>
        public bool HasClipboardContent => _clipboardService.Copy != null;
        public EventService(IAppDataService appDataService, NavigationManager navigationManager, IBelriDexApiClient belriDexApiClient, ILogger<EventService> logger, IToaster toaster, IStringLocalizer<Global> localizer, IMapper mapper, IClipboardService clipboardService) : base(navigationManager, belriDexApiClient, logger, toaster, localizer)
        {
            _appDataService = appDataService;
            _mapper = mapper;
            _clipboardService = clipboardService;
        }

        public async Task<ICollection<EventModel>?> GetEventsAsync(DateTime date, bool includeHidden = false)
        {
            // The window is one day from the given moment: a date at 00:00 covers that whole day,
            // while one at 12:00 runs to 12:00 the next day.
            var res = await TryExecuteApiMethod(() => Api.GetEventsAsync(includeHidden: includeHidden, start: date, end: date.AddDays(1)), "Error while fetching Events", "Varausten haku ei onnistunut");
            await EnsureLessonPricings(res);
            // A failed fetch that gives null is handed on as null.
            foreach (var e in res ?? new List<EventModel>())
            {
                if (e.LessonPricingId != null)
                {
                    // EnsureLessonPricings has just refetched if any id was missing, so the lookup
                    // uses a dictionary that was refreshed for this result.
                    e.LessonPricing = _lessonPricingModels[(int)e.LessonPricingId];
                }
            }
            return res;
        }
        public async Task<ICollection<EventModel>?> GetInstructorEventsAsync(DateTime start, DateTime end, int instructorId)
        {
            // Same Api method as the day query, here with the instructor id and a caller-supplied
            // range.
            var res = await TryExecuteApiMethod(() => Api.GetEventsAsync(instructorId, true, start, end), "Error while fetching instructor events", "Opettajan tapahtumien haku ei onnistunut");
            await EnsureLessonPricings(res);
            foreach (var e in res ?? new List<EventModel>())
            {
                if(e.LessonPricingId != null)
                {
                    e.LessonPricing = _lessonPricingModels[(int)e.LessonPricingId];
                }
            }
            return res;
        }

        /// <summary>
        /// Called with the events just fetched, which may be null; with no cache yet the load still
        /// runs, so later lookups have a dictionary.
        /// </summary>
        private async Task EnsureLessonPricings(ICollection<EventModel>? events)
        {
            // After the first load the fetch is skipped unless an event names a pricing that the
            // cache lacks.
            if (_lessonPricingModels is not null && (events ?? new List<EventModel>()).All(e => e.LessonPricingId == null || _lessonPricingModels.ContainsKey((int)e.LessonPricingId))) return;
            // The flag is true only when a cache already exists, that is, on a refetch caused by
            // an unknown pricing id; the dictionary is then replaced as a whole, and ToDictionary
            // throws if two pricings share an Id.
            var tmp = await _appDataService.GetLessonPricingsAsync(_lessonPricingModels is not null);
            _lessonPricingModels = tmp.ToDictionary(x => x.Id);
        }

        public async Task<EventModel?> UpsertEventAsync(EventModel e)
        {
            // Id 0 marks an unsaved event: it is mapped to CreateEventModel and created with its
            // times sent as they are, while any other Id updates that event.
            if (e.Id == 0)
            {
                var newEvent = _mapper.Map<CreateEventModel>(e);
                return await TryExecuteApiMethod(() => Api.CreateEventAsync(newEvent), $"Error while adding new Event", "Varauksen tallennus ei onnistunut");
            }
            else
            {
                //Api can't handle local times, just let it take whatever user submits.
                var updateModel = _mapper.Map<EventModel>(e);
                // Rebuilding from Ticks keeps the clock reading, so 10:00 stays 10:00, and changes
                // only the Kind to Unspecified.
                updateModel.Start = new DateTime(e.Start.Ticks, DateTimeKind.Unspecified);
                updateModel.End = new DateTime(e.End.Ticks, DateTimeKind.Unspecified);
                // A selected LessonPricing object takes precedence over the id already on the
                // event, so the id sent matches the chosen pricing; with no object, the mapped id
                // is kept.
                if (e.LessonPricing is not null)
                {
                    updateModel.LessonPricingId = e.LessonPricing.Id;
                    updateModel.LessonPricing = e.LessonPricing;
                }
                // The route id comes from the original event, while the body is the adjusted
                // mapped copy.
                return await TryExecuteApiMethod(() => Api.UpdateEventAsync(e.Id, updateModel), $"Error while updating Event", "Varauksen tallennus ei onnistunut");
            }
        }

        public async ValueTask<bool> DeleteEvent(int id)
        {
            return await TryExecuteApiMethod(() => Api.DeleteEventAsync(id), $"Error while deleting Event", "Varauksen poisto ei onnistunut");
        }

        public async Task CopyEventAsync(EventModel eventModel)
        {
            await _clipboardService.CopyEvent(eventModel);
        }

        /// <summary>
        /// Keeps the copied duration: an event from 10:00 to 11:30 pasted at 14:00 becomes 14:00 to
        /// 15:30 for the given instructor. Whether this creates or updates depends on the copied
        /// event's Id in UpsertEventAsync.
        /// </summary>
        public async ValueTask<bool> PasteEventAsync(int instructorId, DateTime start)
        {
            var copiedEvent = _clipboardService.Copy;
            var duration = copiedEvent.End.Subtract(copiedEvent.Start);

            copiedEvent.InstructorId = instructorId;
            copiedEvent.Start = start;
            copiedEvent.End = start.Add(duration);
            var result = await UpsertEventAsync(copiedEvent);
            // The clipboard is cleared whether or not the save succeeded, so a failed paste cannot
            // be retried from it.
            _clipboardService.Clear();
            return result is not null;
        }

        public async Task CutEventAsync(EventModel eventModel)
        {
            await _clipboardService.CutEvent(eventModel);
        }

        /// <summary>
        /// Unlike the day and instructor queries, this overload does not set LessonPricing from the
        /// cache; events keep whatever the API returned.
        /// </summary>
        public async Task<ICollection<EventModel>?> GetEventsAsync(DateTime start, DateTime end, bool includeHidden = false)
        {
            return await TryExecuteApiMethod(() => Api.GetEventsAsync(includeHidden: includeHidden, start: start, end: end), "Error while fetching  events", "Tapahtumien haku ei onnistunut");
        }

        public bool CanPasteEvent(InstructorModel instructor)
        {
            // True when the instructor has any skill in the copied event's discipline with a level
            // above None; this needs clipboard content.
            return instructor.Skils.Any(s => s.Discipline == _clipboardService.Copy.Discipline && s.Level > SkillLevelType.None);
        }
    }
}
