/*
 * Holds at most one event in memory for pasting: CopyEvent stores a detached duplicate, CutEvent
 * stores the caller's own instance, and Clear empties the slot.
 */
using AutoMapper;
using BelriDex.Shared.ApiClient;
using BelriDex.Shared.Models.Event;
using System;
using System.Threading.Tasks;


namespace BelriDex.Client.Services;

public class ClipboardService : IClipboardService
{
    private EventModel? _copy;
    private IMapper _mapper;

    public ClipboardService(IMapper mapper)
    {
        _mapper = mapper;
    }

    public EventModel? Copy => _copy;

    public void Clear()
    {
        _copy = null;
    }

    public Task CopyEvent(EventModel eventModel)
    {
        // AutoMapper builds a new EventModel; its ticks are kept but their kind is reset to
        // Unspecified, so a Utc start keeps its clock time without the Utc marking, and Id is
        // zeroed.
        _copy = _mapper.Map<EventModel>(eventModel);
        var start = _copy.Start.Ticks;
        var end = _copy.End.Ticks;
        _copy.Start = new(start, DateTimeKind.Unspecified);
        _copy.End = new(end, DateTimeKind.Unspecified);
        _copy.Id = 0;
        return Task.CompletedTask;
    }

    public Task CutEvent(EventModel eventModel)
    {
        _copy = eventModel;
        return Task.CompletedTask;
    }
}
