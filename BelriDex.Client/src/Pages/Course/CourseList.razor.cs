/*
 * Shows the signed-in user the current season's courses in a Blazorise DataGrid, with all markup
 * built by hand in BuildRenderTree rather than from Razor. OnInitializedAsync resolves the user's
 * role, the current season and the tenant settings, then loads that season's courses sorted by
 * start date. FilteredCourses feeds the grid and hides finished courses unless the switch is on.
 * The administrator role controls the selection column, the header links and the action buttons.
 * Tenant settings control the group and invoicing columns. Rows selected in the grid flow into the
 * progress modal, whose confirm step runs CreateInvoicesAsync and advances the bar as the invoice
 * service yields results.
 */
using System.Linq.Expressions;
using Blazorise;
using Blazorise.DataGrid;
using Blazorise.Icons.FontAwesome;
using BelriDex.Client.Pages.Course.Components;
using BelriDex.Client.Services;
using BelriDex.Client.Shared.Components;
using BelriDex.Client.Shared.Components.Modals;
using BelriDex.Shared.Enums;
using BelriDex.Shared.Extensions;
using BelriDex.Shared.Models.Course;
using BelriDex.Shared.Models.Settings;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace BelriDex.Client.Pages.Course;

/// <summary>
/// No role is named here, so the attribute only requires the default authorization policy.
/// Admin-only parts of the page are gated separately, by _isAdmin and by an AuthorizeView.
/// </summary>
[Microsoft.AspNetCore.Authorization.Authorize]
[Route("/course")]
public class CourseList : ComponentBase
{
    /// <summary>
    /// Starts empty and is replaced once in OnInitializedAsync. The grid never reads it directly,
    /// only through FilteredCourses.
    /// </summary>
    private ICollection<CourseListModel> _courses = new List<CourseListModel>();
    /// <summary>
    /// Bound two-way to the grid's SelectedRows and replaced wholesale by the list the grid raises.
    /// It drives the confirm counts, the progress bar's Max and the invoice request.
    /// </summary>
    private List<CourseListModel> _selectedCourses { get; set; } = new List<CourseListModel>();
    /// <summary>
    /// This and the other two modal fields are set by component reference capture during rendering.
    /// They stay null until the first render has run, so handlers dereference them with the
    /// null-forgiving operator.
    /// </summary>
    private NewCourseModal? _newCourseModal;
    private ProgressModal? _createInvoicesProgressModal;
    private SendEmailModal? _sendEmailModal;

    /// <summary>
    /// The grid offers these sizes in its pager; the default in _pageSize is one of them.
    /// </summary>
    private int[] _pageSizes = { 25, 50, 75, 100, 150 };
    private int _pageSize = 100;

    private SeasonModel? _selectedSeason;

    [Inject] private ICourseService CourseService { get; set; } = null!;
    [Inject] private IInvoiceService InvoiceService { get; set; } = null!;
    [Inject] private IAppDataService AppDataService { get; set; } = null!;
    [Inject] private NavigationManager NavigationManager { get; set; } = null!;
    [CascadingParameter] private Task<AuthenticationState>? AuthenticationStateTask { get; set; }
    
    /// <summary>
    /// The new() default keeps the tenant-setting reads in the render methods working during any
    /// render that happens before OnInitializedAsync replaces it.
    /// </summary>
    private TenantSettingModel? _tenantSetting { get; set; } = new();

    /// <summary>
    /// Drives the Loading overlay. It is true while the initial data loads and while invoices are
    /// being created.
    /// </summary>
    private bool _loading;
    private bool _isAdmin;
    private bool _showPastCourses;

    /// <summary>
    /// Blazor can render this component while these awaits are pending, so _courses is empty,
    /// _isAdmin is false and tenant settings are defaults until the method finishes. The season
    /// must load before the courses because its Start and End bound the course query.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        _loading = true;
        // Expects an enclosing component to cascade the authentication state; the null-forgiving
        // operator assumes it is present.
        var authstate = await AuthenticationStateTask!;
        _isAdmin = authstate.User.IsInRole("Administrator");
        _selectedSeason = await AppDataService.GetCurrentSeasonAsync();
        _tenantSetting = await AppDataService.GetTenantSettingAsync(false);
        // Sorting here fixes the default row order. For example, courses starting on the 10th, 3rd
        // and 20th are shown 3rd, 10th, 20th until the user sorts a column.
        _courses = (await CourseService.GetCoursesAsync(_selectedSeason.Start, _selectedSeason.End)).OrderBy(c => c.Start).ToList();
        _loading = false;
    }

    /// <summary>
    /// A course is kept if it has no events, or if the last event in its Events sequence ends after
    /// DateTime.Now. Last() takes sequence order, not the latest End. The query is deferred, so the
    /// result is recomputed against the current time and switch state whenever the grid enumerates
    /// it.
    /// </summary>
    protected IEnumerable<CourseListModel> FilteredCourses
    {
        get
        {
            return _showPastCourses
                ? _courses
                : _courses.Where(c =>
                    c.Events.Any() && c.Events.Last().End > DateTime.Now ||
                    !c.Events.Any());
        }
    }
    
    private async Task OnNewCourseClick()
    {
        await _newCourseModal!.OpenAsync();
    }

    private void OnPaymentsClick()
    {
        NavigationManager.NavigateTo("/course/payments");
    }

    private void OnInvoicesClick()
    {
        NavigationManager.NavigateTo("/course/invoices");
    }

    private void TogglePastCourses(object args)
    {
        _showPastCourses = (bool)args;
    }
        
    private string CourseLink(int id)
    {
        return $"/course/{id}";
    }

    /// <summary>
    /// Resets the counter so a repeated run starts its bar at zero. Opening the modal creates
    /// nothing; creation starts only when the modal invokes its OnConfirmCallback.
    /// </summary>
    private async Task CreateInvoicesClickAsync()
    {
        _createInvoicesProgressValue = 0;
        await _createInvoicesProgressModal!.ShowAsync();
    }
    
    private async Task SendEmailClickAsync()
    {
        var recipients = _selectedCourses.SelectMany(x => x.Participants.Select(y => new EmailRecipient { CourseParticipantId = y.Id, ParentEmail = y.ParentEmail, ParentName = y.ParentName }));
    }

    /// <summary>
    /// Maps each selected course id to the ids of its participants whose status is NotInvoiced. A
    /// selected course with no such participants still gets an entry with an empty list. A
    /// duplicate course id in the selection would make ToDictionary throw.
    /// </summary>
    private async Task CreateInvoicesAsync()
    {
        _loading = true;
        var selectionsDictionary = _selectedCourses
            .ToDictionary
            (
                k => k.Id, 
                v => v.Participants
                    .Where(x => x.InvoiceStatus == InvoiceStatusType.NotInvoiced)
                    .Select(y => y.Id).ToList()
            );
        
        // Each item the service yields advances the counter by one. StateHasChanged re-renders
        // mid-loop so the modal's Value updates before the stream ends. The bar reads full only
        // once the yielded count equals the number of selected courses.
        await foreach (var _ in InvoiceService.CreateInvoicesAsync(selectionsDictionary))
        {
            _createInvoicesProgressValue++;
            StateHasChanged();
        }
        _loading = false;
    }

    private int _createInvoicesProgressValue;
    /// <summary>
    /// Evaluated at render time for the confirmation text.
    /// </summary>
    private int SumCourses => _selectedCourses.Count;
    /// <summary>
    /// Counts only participants not yet invoiced, matching the filter in CreateInvoicesAsync. For
    /// example, selecting courses with 3 and 0 such participants gives SumCourses 2 and
    /// SumParticipants 3.
    /// </summary>
    private int SumParticipants => _selectedCourses.Sum(x => x.Participants.Count(y => y.InvoiceStatus == InvoiceStatusType.NotInvoiced));

    /// <summary>
    /// Sequence numbers are hard-coded literals so the diffing algorithm sees a stable position for
    /// each frame. The gaps between blocks (10, 30, 32, 42) leave room for additions.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Loading>(0);
        builder.AddAttribute(1, "Visible", _loading);
        builder.CloseComponent();

        builder.OpenComponent<Container>(2);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(container =>
        {
            container.OpenComponent<Card>(4);
            container.AddAttribute(5, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<CardHeader>(6);
                card.AddAttribute(7, "Flex", Flex.JustifyContent.Between.AlignItems.Center);
                card.AddAttribute(8, "ChildContent", (RenderFragment)BuildHeader);
                card.CloseComponent();
            }));
            container.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<DataGrid<CourseListModel>>(10);
        // Passing the property re-runs the filter on every render, so flipping the past-courses
        // switch refilters the grid without other code.
        builder.AddAttribute(11, "Data", FilteredCourses);
        builder.AddAttribute(12, "SelectionMode", DataGridSelectionMode.Multiple);
        builder.AddAttribute(13, "Filterable", true);
        builder.AddAttribute(14, "ShowPager", true);
        builder.AddAttribute(15, "PageSizes", _pageSizes);
        builder.AddAttribute(16, "ShowPageSizes", true);
        builder.AddAttribute(17, "SelectedRows", _selectedCourses);
        // Callbacks created with this as receiver make the component re-render after the grid
        // reports new selections or page size.
        builder.AddAttribute(18, "SelectedRowsChanged", EventCallback.Factory.Create<List<CourseListModel>>(this, rows => _selectedCourses = rows));
        builder.AddAttribute(19, "PageSize", _pageSize);
        builder.AddAttribute(20, "PageSizeChanged", EventCallback.Factory.Create<int>(this, size => _pageSize = size));
        builder.AddAttribute(21, "DataGridAggregates", (RenderFragment)BuildAggregates);
        builder.AddAttribute(22, "DataGridColumns", (RenderFragment)BuildColumns);
        builder.CloseComponent();

        builder.OpenComponent<NewCourseModal>(30);
        builder.AddComponentReferenceCapture(31, modal => _newCourseModal = (NewCourseModal)modal);
        builder.CloseComponent();

        builder.OpenComponent<ProgressModal>(32);
        // This is the only path into CreateInvoicesAsync; CreateInvoicesClickAsync merely shows
        // this modal.
        builder.AddAttribute(33, "OnConfirmCallback", EventCallback.Factory.Create(this, CreateInvoicesAsync));
        builder.AddAttribute(34, "Value", _createInvoicesProgressValue);
        builder.AddAttribute(35, "Min", 0);
        // Max counts selected courses, not participants, matching the per-item increments in
        // CreateInvoicesAsync.
        builder.AddAttribute(36, "Max", _selectedCourses.Count);
        builder.AddAttribute(37, "BodyContent", (RenderFragment)BuildConfirmContent);
        builder.AddAttribute(38, "InProgressContent", (RenderFragment)BuildProgressContent);
        builder.AddAttribute(39, "ReadyContent", (RenderFragment)(ready => ready.AddContent(40, "Laskut lähetetty. Voit sulkea tämän ikkunan.")));
        builder.AddComponentReferenceCapture(41, modal => _createInvoicesProgressModal = (ProgressModal)modal);
        builder.CloseComponent();

        builder.OpenComponent<SendEmailModal>(42);
        builder.AddComponentReferenceCapture(43, modal => _sendEmailModal = (SendEmailModal)modal);
        builder.CloseComponent();
    }

    /// <summary>
    /// Administrators get a heading with links to the invoice and payment pages; other users get a
    /// plain heading.
    /// </summary>
    private void BuildHeader(RenderTreeBuilder builder)
    {
        if (_isAdmin)
        {
            builder.OpenElement(0, "h5");
            builder.AddContent(1, "Kurssit | ");
            builder.OpenComponent<Link>(2);
            builder.AddAttribute(3, "To", "/course/invoices");
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(link => link.AddContent(5, "Laskut")));
            builder.CloseComponent();
            builder.AddContent(10, " | ");
            builder.OpenComponent<Link>(11);
            builder.AddAttribute(12, "To", "/course/payments");
            builder.AddAttribute(13, "ChildContent", (RenderFragment)(link => link.AddContent(14, "Maksut")));
            builder.CloseComponent();
            builder.CloseElement();
        }
        else
        {
            builder.AddMarkupContent(6, "<h5>Kurssit</h5>");
        }

        // The AuthorizeView checks the Administrator role itself, independently of _isAdmin,
        // before rendering the action bar.
        builder.OpenComponent<AuthorizeView>(7);
        builder.AddAttribute(8, "Roles", "Administrator");
        // The lambda ignores the authentication context and returns the BuildAdminActions method
        // group as the fragment.
        builder.AddAttribute(9, "ChildContent", (RenderFragment<AuthenticationState>)(context => BuildAdminActions));
        builder.CloseComponent();
    }

    private void BuildAdminActions(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Div>(0);
        builder.AddAttribute(1, "Margin", Margin.IsAuto.FromStart);
        builder.AddAttribute(2, "Flex", Flex.JustifyContent.Between.AlignItems.Center);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(div =>
        {
            div.OpenComponent<Switch<bool>>(4);
            div.AddAttribute(5, "Checked", _showPastCourses);
            div.AddAttribute(6, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => _showPastCourses = value));
            // Supplies the bound field as an expression so Blazorise can identify it, alongside
            // the Checked/CheckedChanged pair that does the actual binding.
            div.AddAttribute(7, "CheckedExpression", (Expression<Func<bool>>)(() => _showPastCourses));
            div.AddAttribute(8, "ChildContent", (RenderFragment)(label => label.AddContent(9, "Näytä päättyneet")));
            div.CloseComponent();

            AddPrimaryButton(div, 10, OnNewCourseClick, "Lisää uusi kurssi");

            // The invoice button appears only when the tenant has course invoicing enabled, the
            // same flag that adds the invoicing columns and aggregates.
            if (_tenantSetting!.CourseInvoicingEnabled)
            {
                AddPrimaryButton(div, 20, CreateInvoicesClickAsync, "Lähetä laskut");
            }
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Uses sequence numbers sequence through sequence+4, so callers space their calls ten apart,
    /// at 10 and 20.
    /// </summary>
    private void AddPrimaryButton(RenderTreeBuilder builder, int sequence, Func<Task> onClick, string text)
    {
        builder.OpenComponent<Button>(sequence);
        builder.AddAttribute(sequence + 1, "Color", Color.Primary);
        builder.AddAttribute(sequence + 2, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
        builder.AddAttribute(sequence + 3, "Margin", Margin.Is2.FromStart);
        // The inner fragment gets its own builder, so its sequence 0 cannot collide with the outer
        // numbers.
        builder.AddAttribute(sequence + 4, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
        builder.CloseComponent();
    }

    /// <summary>
    /// Adds one footer aggregate per column field. The three invoicing sums are added under the
    /// same tenant flag as their columns, so each aggregate has a matching column.
    /// </summary>
    private void BuildAggregates(RenderTreeBuilder builder)
    {
        builder.OpenComponent<DataGridAggregate<CourseListModel>>(0);
        builder.AddAttribute(1, "Field", "Name");
        builder.AddAttribute(2, "Aggregate", DataGridAggregateType.Count);
        // Counts rows through the Name field and shows the total with a custom label, unlike the
        // helper-built aggregates, which use the default display.
        builder.AddAttribute(3, "DisplayTemplate", (RenderFragment<AggregateContext<CourseListModel>>)(context => content =>
            content.AddContent(4, $"Kursseja yhteensä: {context.Value}")));
        builder.CloseComponent();

        AddAggregate(builder, 10, "ParticipantCount", DataGridAggregateType.Sum);
        AddAggregate(builder, 20, "Actualised", DataGridAggregateType.TrueCount);

        if (_tenantSetting!.CourseInvoicingEnabled)
        {
            AddAggregate(builder, 30, "InvoicedCount", DataGridAggregateType.Sum);
            AddAggregate(builder, 40, "OverdueCount", DataGridAggregateType.Sum);
            AddAggregate(builder, 50, "PaidCount", DataGridAggregateType.Sum);
        }
    }

    private static void AddAggregate(RenderTreeBuilder builder, int sequence, string field, DataGridAggregateType aggregate)
    {
        builder.OpenComponent<DataGridAggregate<CourseListModel>>(sequence);
        builder.AddAttribute(sequence + 1, "Field", field);
        builder.AddAttribute(sequence + 2, "Aggregate", aggregate);
        builder.CloseComponent();
    }

    private void BuildColumns(RenderTreeBuilder builder)
    {
        // The multi-select column exists only for administrators, so only they can build a
        // selection to invoice.
        if (_isAdmin)
        {
            builder.OpenComponent<DataGridMultiSelectColumn<CourseListModel>>(0);
            builder.AddAttribute(1, "Width", "30px");
            builder.CloseComponent();
        }

        builder.OpenComponent<DataGridColumn<CourseListModel>>(2);
        builder.AddAttribute(3, "Field", "Name");
        builder.AddAttribute(4, "Caption", "Nimi");
        builder.AddAttribute(5, "DisplayTemplate", (RenderFragment<CourseListModel>)(context => cell =>
        {
            cell.OpenComponent<Link>(6);
            cell.AddAttribute(7, "To", CourseLink(context.Id));
            cell.AddAttribute(8, "ChildContent", (RenderFragment)(link => link.AddContent(9, context.Name)));
            cell.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<DataGridColumn<CourseListModel>>(10);
        builder.AddAttribute(11, "Field", "Discipline");
        builder.AddAttribute(12, "Caption", "Laji");
        builder.AddAttribute(13, "Sortable", true);
        builder.AddAttribute(14, "Filterable", true);
        builder.AddAttribute(15, "DisplayTemplate", (RenderFragment<CourseListModel>)(context => cell =>
            cell.AddContent(16, context.Discipline.GetDisplayName())));
        builder.CloseComponent();

        // Each optional group column is added only when its tenant flag is on, captioned with the
        // name the tenant configured.
        if (_tenantSetting!.CourseGroup1Enabled)
        {
            AddGroupColumn(builder, 20, "Group1", _tenantSetting.CourseGroup1Name);
        }

        if (_tenantSetting.CourseGroup2Enabled)
        {
            AddGroupColumn(builder, 30, "Group2", _tenantSetting.CourseGroup2Name);
        }

        builder.OpenComponent<DataGridDateColumn<CourseListModel>>(40);
        builder.AddAttribute(41, "Field", "Start");
        builder.AddAttribute(42, "Caption", "Alkaa");
        builder.AddAttribute(43, "Sortable", true);
        builder.CloseComponent();

        AddNumericColumn(builder, 50, "MinPax", "#min");
        AddNumericColumn(builder, 60, "MaxPax", "#max");
        AddNumericColumn(builder, 70, "ParticipantCount", "#nyt");

        builder.OpenComponent<DataGridCheckColumn<CourseListModel>>(80);
        builder.AddAttribute(81, "Field", "Actualised");
        builder.AddAttribute(82, "Caption", "#ok?");
        builder.AddAttribute(83, "Filterable", true);
        builder.CloseComponent();

        // The invoicing columns use icon captions instead of text. The overdue and paid counts are
        // coloured as warning and success respectively.
        if (_tenantSetting.CourseInvoicingEnabled)
        {
            builder.OpenComponent<DataGridNumericColumn<CourseListModel>>(90);
            builder.AddAttribute(91, "Field", "InvoicedCount");
            builder.AddAttribute(92, "CaptionTemplate", IconCaption(FontAwesomeIcons.FileInvoiceDollar));
            builder.CloseComponent();

            builder.OpenComponent<DataGridNumericColumn<CourseListModel>>(100);
            builder.AddAttribute(101, "Field", "OverdueCount");
            builder.AddAttribute(102, "CaptionTemplate", IconCaption(FontAwesomeIcons.CalendarTimes));
            builder.AddAttribute(103, "DisplayTemplate", (RenderFragment<CourseListModel>)(context => cell =>
            {
                cell.OpenComponent<Span>(104);
                cell.AddAttribute(105, "TextColor", TextColor.Warning);
                cell.AddAttribute(106, "ChildContent", (RenderFragment)(span => span.AddContent(107, context.OverdueCount)));
                cell.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<DataGridNumericColumn<CourseListModel>>(110);
            builder.AddAttribute(111, "Field", "PaidCount");
            builder.AddAttribute(112, "CaptionTemplate", IconCaption(FontAwesomeIcons.DollarSign));
            builder.AddAttribute(113, "DisplayTemplate", (RenderFragment<CourseListModel>)(context => cell =>
            {
                cell.OpenComponent<Span>(114);
                cell.AddAttribute(115, "TextColor", TextColor.Success);
                cell.AddAttribute(116, "ChildContent", (RenderFragment)(span => span.AddContent(117, context.PaidCount)));
                cell.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Uses sequence numbers sequence through sequence+4; callers pass 20 and 30.
    /// </summary>
    private static void AddGroupColumn(RenderTreeBuilder builder, int sequence, string field, string caption)
    {
        builder.OpenComponent<DataGridColumn<CourseListModel>>(sequence);
        builder.AddAttribute(sequence + 1, "Field", field);
        builder.AddAttribute(sequence + 2, "Caption", caption);
        builder.AddAttribute(sequence + 3, "Sortable", true);
        builder.AddAttribute(sequence + 4, "Filterable", true);
        builder.CloseComponent();
    }

    /// <summary>
    /// Uses sequence numbers sequence through sequence+2; callers pass 50, 60 and 70.
    /// </summary>
    private static void AddNumericColumn(RenderTreeBuilder builder, int sequence, string field, string caption)
    {
        builder.OpenComponent<DataGridNumericColumn<CourseListModel>>(sequence);
        builder.AddAttribute(sequence + 1, "Field", field);
        builder.AddAttribute(sequence + 2, "Caption", caption);
        builder.CloseComponent();
    }

    /// <summary>
    /// Returns a caption template that shows only the given icon. The column argument supplied by
    /// the grid is ignored.
    /// </summary>
    private static RenderFragment<DataGridColumn<CourseListModel>> IconCaption(object iconName)
    {
        return column => caption =>
        {
            caption.OpenComponent<Icon>(0);
            caption.AddAttribute(1, "Name", iconName);
            caption.CloseComponent();
        };
    }

    /// <summary>
    /// Shows the counts from SumCourses and SumParticipants as they stand at render time, so the
    /// sentence follows any change of selection before confirming.
    /// </summary>
    private void BuildConfirmContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Div>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(div =>
        {
            div.AddContent(2, "Oletko varma että haluat lähettää laskut ");
            div.AddContent(3, SumCourses);
            div.AddContent(4, " kurssille ja ");
            div.AddContent(5, SumParticipants);
            div.AddContent(6, " osallistujalle?");
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Static content shown while the modal is in progress: a warning line between two warning
    /// icons, followed by a label for the progress bar.
    /// </summary>
    private void BuildProgressContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Div>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(div =>
        {
            div.OpenComponent<Icon>(2);
            div.AddAttribute(3, "Name", IconName.ExclamationTriangle);
            div.CloseComponent();
            div.AddContent(4, " Laskujen lähetys on käynnissä. Älä sulje selainta! ");
            div.OpenComponent<Icon>(5);
            div.AddAttribute(6, "Name", IconName.ExclamationTriangle);
            div.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<Div>(7);
        builder.AddAttribute(8, "ChildContent", (RenderFragment)(div => div.AddContent(9, "Laskujen lähetyksen eteneminen:")));
        builder.CloseComponent();
    }
}
