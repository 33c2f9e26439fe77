/*
 * Turns flat instructor, shift and event collections into one FlexViewModel and passes it to the
 * grid's child components by cascade. OnParametersSet groups shifts per instructor into sorted
 * InstructorShift entries and builds a fresh view model each time parameters arrive.
 * BuildRenderTree then cascades that model and the TenantSettingModel around an OuterContainer
 * that holds the event lanes and the days area. Children read layout values, events and the three
 * callbacks from the model.
 */
using BlazorComponentUtilities;
using BelriDex.Shared.Models.Event;
using BelriDex.Shared.Models.Settings;
using BelriDex.Shared.Models.Shift;
using BelriDex.Shared.Models.User;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace BelriDex.Client.Pages.Event.Components.FlexGrid;

public class FlexGrid : ComponentBase
{
    [Parameter]
    public int InstructorPaneWidth { get; set; } = 150;

    [Parameter]
    public int Days { get; set; } = 1;

    [Parameter]
    public ICollection<InstructorModel> Instructors { get; set; } = null!;
    [Parameter]
    public ICollection<ShiftModel> Shifts { get; set; } = null!;
    [Parameter]
    public ICollection<EventModel> Events { get; set; } = null!;
    [Parameter]
    public TenantSettingModel TenantSetting { get; set; } = null!;
    [Parameter]
    public DateTime BaseTime { get; set; }

    [Parameter]
    public EventCallback<EventModel> OnNewEvent { get; set; }

    [Parameter]
    public EventCallback<EventModel> OnExistingEvent { get; set; }

    [Parameter]
    public EventCallback<EventModel> OnPasteEvent { get; set; }
    private FlexViewModel ViewModel { get; set; } = new();

    protected override void OnParametersSet()
    {
        // Instructor Ids must be unique, since ToDictionary throws on a duplicate, and each
        // shift's InstructorId must be present or the lookup below throws KeyNotFoundException;
        // instructors with no shifts get no lane.
        var instrDict = Instructors.ToDictionary(x => x.Id);
        // An instructor counts as planned if any of their shifts is planned. Sort order is
        // non-ghost before ghost, then planned before unplanned, then by ShortName; for example,
        // planned A, unplanned B and ghost C come out as A, B, C.
        var instructorShifts = Shifts
            .GroupBy(x => x.InstructorId)
            .Select(x => new InstructorShift
            {
                Instructor = instrDict[x.Key],
                IsPlanned = x.Any(s => s.IsPlanned),
                Shifts = x.ToList()
            }).OrderBy(x => x.IsGhost).ThenByDescending(x => x.IsPlanned).ThenBy(y => y.Instructor.ShortName).ToList();

        // A new instance is created on every call, so the cascaded value changes reference and
        // subscribed children re-render with the new data.
        ViewModel = new FlexViewModel
        {
            Instructors = Instructors,
            InstructorShifts = instructorShifts,
            TenantSetting = TenantSetting,
            Events = Events,
            BaseTime = BaseTime,
            Days = Days,
            OnExistingEvent = OnExistingEvent,
            OnPasteEvent = OnPasteEvent,
            OnNewEvent = OnNewEvent
        };
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CascadingValue<FlexViewModel>>(0);
        builder.AddAttribute(1, "Value", ViewModel);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(settings =>
        {
            // TenantSetting is also cascaded on its own by type, so descendants can receive it
            // without going through the view model.
            settings.OpenComponent<CascadingValue<TenantSettingModel>>(3);
            settings.AddAttribute(4, "Value", TenantSetting);
            settings.AddAttribute(5, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<OuterContainer>(6);
                grid.AddAttribute(7, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<EventLaneContainer>(8);
                    content.CloseComponent();
                    content.OpenComponent<DaysContainer>(9);
                    content.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            settings.CloseComponent();
        }));
        builder.CloseComponent();
    }
}

public class FlexViewModel
{
    public ICollection<InstructorModel> Instructors { get; set; } = new List<InstructorModel>();
    /// <summary>
    /// Both members are rebuilt on every read. InstructorIds follows the sorted lane order, while
    /// InstructorDict covers all instructors, including those without shifts, and throws on
    /// duplicate Ids.
    /// </summary>
    public List<int> InstructorIds => InstructorShifts.Select(x => x.Instructor.Id).ToList();
    public Dictionary<int, InstructorModel> InstructorDict => Instructors.ToDictionary(k => k.Id);
    public TenantSettingModel TenantSetting { get; set; } = new();
    public List<InstructorShift> InstructorShifts { get; set; } = new();
    public DateTime BaseTime { get; set; }
    public int Days { get; set; }
    public int HeaderOffSet { get; set; } = 50;
    public int EventLaneHeight { get; set; } = 110;
    public ICollection<EventModel> Events { get; set; } = null!;

    public int GridSize
    {
        get
        {
            // Sets the minutes per grid cell from the day count: 5 or more days give 60, 3–4 give
            // 30, and anything lower, including 0 or negative, gives 15.
            return Days switch
            {
                >= 5  => 60,
                >= 3  => 30,
                _     => 15
            };
        }
    }

    public EventCallback<EventModel> OnNewEvent { get; set; }
    public EventCallback<EventModel> OnExistingEvent { get; set; }
    public EventCallback<EventModel> OnPasteEvent { get; set; }
}
