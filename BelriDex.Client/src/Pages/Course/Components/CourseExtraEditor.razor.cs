/*
 * Shows which course extras are enabled for the course given by Id, and lets the user edit and
 * save that selection. On initialization it loads the full extras list and the course's enabled
 * extra ids, then merges them into a per-extra on/off map. Both the read-only icons and the edit
 * switches read and write that map. The header button flips between view and edit mode, and in
 * edit mode a save button sends the enabled ids back through the course service. The markup is
 * built by hand in BuildRenderTree, with a loading overlay shown while either async step runs.
 */
using Blazorise;
using Blazorise.Icons.FontAwesome;
using BelriDex.Client.Services;
using BelriDex.Client.Shared.Components;
using BelriDex.Shared.Models.Course;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Linq.Expressions;

namespace BelriDex.Client.Pages.Course.Components
{
    public class CourseExtraEditor : ComponentBase
    {
        private bool _loading;
        private bool _initialized;
        private bool _editing;
        /// <summary>
        /// Maps each extra Id to whether it is enabled for this course; rendering looks up every
        /// extra in _extras here, so its keys must cover all of them.
        /// </summary>
        private Dictionary<int, bool> _enabledExtras = new Dictionary<int, bool>();
        private ICollection<CourseExtraModel> _extras = new List<CourseExtraModel>();

        [Inject] private IAppDataService AppDataService { get; set; } = default!;
        [Inject] private ICourseService CourseService { get; set; } = default!;
        [Parameter] public int Id { get; set; }

        protected override async Task OnInitializedAsync()
        {
            _loading = true;
            _extras = await AppDataService.GetCourseExtrasAsync();
            var enabledExtraIds = await CourseService.GetCoursesExtrasAsync(Id);
            // Keys come from the full extras list and values from membership in the course's ids,
            // e.g. extras 1, 2, 3 with enabled ids [2] give {1: false, 2: true, 3: false};
            // ToDictionary throws if two extras share an Id.
            _enabledExtras = _extras.ToDictionary(x => x.Id, v => enabledExtraIds.Contains(v.Id));
            // Set only after the map is built, so the body never looks up an Id before it exists.
            _initialized = true;
            _loading = false;
        }

        private async Task UpsertCoursesExtrasAsync()
        {
            _loading = true;
            // Only enabled keys are sent, e.g. {1: false, 2: true, 3: true} sends [2, 3]; edit
            // mode stays on after saving.
            List<int> extras = _enabledExtras.Where(k => k.Value).Select(k => k.Key).ToList();
            await CourseService.UpsertCoursesExtrasAsync(Id, extras);
            _loading = false;
        }

        /// <summary>
        /// Returns a completed Task so it fits the async handler the Clicked callback is created
        /// with; the callback re-renders the component after the flip.
        /// </summary>
        private Task ToggleEditing()
        {
            _editing = !_editing;
            return Task.CompletedTask;
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed per source position so Blazor's diff can match frames
            // between renders; they must stay unique and constant within this method when it is
            // edited.
            builder.OpenComponent<Card>(0);
            builder.AddAttribute(1, "Class", "overlay-container");
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<SubLoading>(3);
                card.AddAttribute(4, "Visible", _loading);
                card.CloseComponent();

                card.OpenComponent<CardHeader>(6);
                card.AddAttribute(7, "Flex", Flex.JustifyContent.Between.AlignItems.Center);
                card.AddAttribute(8, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenComponent<CardTitle>(9);
                    header.AddAttribute(10, "ChildContent", (RenderFragment)(title => title.AddContent(11, "Extrat")));
                    header.CloseComponent();

                    header.OpenComponent<Button>(13);
                    header.AddAttribute(14, "Color", Color.Primary);
                    // The edit button is outlined in view mode and shown active while editing.
                    header.AddAttribute(15, "Outline", !_editing);
                    header.AddAttribute(16, "Active", _editing);
                    header.AddAttribute(17, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleEditing));
                    header.AddAttribute(18, "ChildContent", (RenderFragment)(button =>
                    {
                        button.OpenComponent<Icon>(19);
                        button.AddAttribute(20, "Name", FontAwesomeIcons.Edit);
                        button.CloseComponent();
                    }));
                    header.CloseComponent();
                }));
                card.CloseComponent();

                card.OpenComponent<CardBody>(22);
                card.AddAttribute(23, "ChildContent", (RenderFragment)(body =>
                {
                    if (_initialized)
                    {
                        // Each extra reuses the same sequence numbers and no key is set, so fields
                        // are matched to extras by position between renders.
                        foreach (var e in _extras)
                        {
                            body.OpenComponent<Field>(24);
                            body.AddAttribute(25, "Horizontal", true);
                            body.AddAttribute(26, "Flex", Flex.AlignItems.Center);
                            body.AddAttribute(27, "ChildContent", (RenderFragment)(field =>
                            {
                                field.OpenComponent<FieldBody>(28);
                                field.AddAttribute(29, "ColumnSize", ColumnSize.Is1);
                                field.AddAttribute(30, "ChildContent", (RenderFragment)(fieldBody =>
                                {
                                    // In edit mode a switch replaces the check/cross icon, and the
                                    // return skips the icon branch.
                                    if (_editing)
                                    {
                                        fieldBody.OpenComponent<Switch<bool>>(31);
                                        fieldBody.AddAttribute(32, "Size", Size.Small);
                                        // Checked, CheckedChanged and CheckedExpression together
                                        // supply what two-way binding would; each callback
                                        // captures its own e and writes the toggle straight into
                                        // _enabledExtras, and as an EventCallback it re-renders
                                        // the component afterwards.
                                        fieldBody.AddAttribute(33, "Checked", _enabledExtras[e.Id]);
                                        fieldBody.AddAttribute(34, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => { _enabledExtras[e.Id] = value; }));
                                        fieldBody.AddAttribute(35, "CheckedExpression", (Expression<Func<bool>>)(() => _enabledExtras[e.Id]));
                                        fieldBody.CloseComponent();
                                        return;
                                    }

                                    fieldBody.OpenComponent<Icon>(36);
                                    fieldBody.AddAttribute(37, "Name", (_enabledExtras[e.Id] ? FontAwesomeIcons.Check : FontAwesomeIcons.Times));
                                    fieldBody.AddAttribute(38, "TextColor", _enabledExtras[e.Id] ? TextColor.Body : TextColor.Muted);
                                    fieldBody.CloseComponent();
                                }));
                                field.CloseComponent();

                                field.OpenComponent<FieldLabel>(40);
                                field.AddAttribute(41, "ColumnSize", ColumnSize.Is11);
                                // Disabled extras get a muted label, which also updates live as
                                // switches are toggled in edit mode.
                                field.AddAttribute(42, "TextColor", _enabledExtras[e.Id] ? TextColor.Body : TextColor.Muted);
                                field.AddAttribute(43, "ChildContent", (RenderFragment)(label =>
                                {
                                    label.AddContent(44, e.Name);
                                    label.AddContent(45, ", ");
                                    label.AddContent(46, e.Price);
                                }));
                                field.CloseComponent();
                            }));
                            body.CloseComponent();
                        }
                    }

                    // The save button appears only in edit mode, independent of whether loading
                    // has finished.
                    if (_editing)
                    {
                        body.OpenComponent<CardActions>(47);
                        body.AddAttribute(48, "ChildContent", (RenderFragment)(actions =>
                        {
                            actions.OpenComponent<Button>(49);
                            actions.AddAttribute(50, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, UpsertCoursesExtrasAsync));
                            actions.AddAttribute(51, "Color", Color.Primary);
                            actions.AddAttribute(52, "ChildContent", (RenderFragment)(button => button.AddContent(53, "Tallenna")));
                            actions.CloseComponent();
                        }));
                        body.CloseComponent();
                    }
                }));
                card.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
