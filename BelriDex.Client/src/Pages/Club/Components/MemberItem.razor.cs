/*
 * Renders one member's details and enrolled courses as a Blazorise Jumbotron, built by hand in
 * BuildRenderTree instead of Razor markup. The parent supplies the member and course list as
 * parameters, and the component keeps no state of its own. Every link or button click is passed to
 * the parent through an EventCallback, so the parent decides what editing, enrolling, extras
 * editing or cancelling actually does. Each course row gets an alternating CSS class. The row
 * shows an extras column only when ExtraEditingEnabled is set, and a cancel button only while the
 * course's last cancel date is still in the future.
 */
using Blazorise;

using BelriDex.Shared.Models.Club;
using BelriDex.Shared.Models.Course;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace BelriDex.Client.Pages.Club.Components;

public class MemberItem : ComponentBase
{
    /// <summary>
    /// When true, every course row gets an extras column listing the participant's chosen extras
    /// plus an edit link. When false, that column is left out entirely.
    /// </summary>
    [Parameter]
    public bool ExtraEditingEnabled { get; set; }

    /// <summary>
    /// Raised with no argument when the member number link is clicked, so the parent must already
    /// know which member this item shows.
    /// </summary>
    [Parameter]
    public EventCallback OnEditClicked { get; set; }

    [Parameter]
    public EventCallback OnEnrollClicked { get; set; }

    /// <summary>
    /// Receives the whole MemberCourseModel of the clicked row, giving the parent both the course
    /// and the participant record.
    /// </summary>
    [Parameter]
    public EventCallback<MemberCourseModel> OnEditExtrasClicked { get; set; }

    /// <summary>
    /// Receives only the row's Participant, not its course.
    /// </summary>
    [Parameter]
    public EventCallback<CourseParticipantModel> OnCancelClicked { get; set; }

    /// <summary>
    /// Defaults to an empty list so that, when the parent omits it, the loop renders no course
    /// rows.
    /// </summary>
    [Parameter]
    public IEnumerable<MemberCourseModel> Courses { get; set; } = new List<MemberCourseModel>();

    /// <summary>
    /// Has no default and is read on every render for number, name, year and address, so the parent
    /// must set it before the first render.
    /// </summary>
    [Parameter]
    public MemberModel Member { get; set; }

    /// <summary>
    /// These wrappers let EventCallback.Factory.Create bind parameterless handlers to Clicked
    /// callbacks that carry MouseEventArgs; the event args are ignored.
    /// </summary>
    private async Task OnMemberClicked()
    {
        await OnEditClicked.InvokeAsync();
    }

    private async Task OnEnrollButtonClicked()
    {
        await OnEnrollClicked.InvokeAsync();
    }
    private async Task OnCancelButtonClicked(CourseParticipantModel model)
    {
        await OnCancelClicked.InvokeAsync(model);
    }

    private async Task OnEditExtrasButtonClicked(MemberCourseModel model)
    {
        await OnEditExtrasClicked.InvokeAsync(model);
    }

    /// <summary>
    /// Takes the zero-based row index: 0 gives member-course-row-even, 1 gives odd, 2 gives even
    /// again, so the first course row is always "even".
    /// </summary>
    private string MemberRowClass(int i)
    {
        return $"member-course-row-{(i % 2 == 0 ? "even" : "odd")}";
    }

    /// <summary>
    /// Every frame gets a constant sequence number tied to its place in this method, and the
    /// renderer's diff matches frames between renders by these numbers. Inside the course loop,
    /// numbers 52 to 105 therefore repeat for each row.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Jumbotron>(0);
        builder.AddAttribute(1, "Background", Background.Light);
        builder.AddAttribute(2, "Padding", Padding.Is3);
        builder.AddAttribute(3, "style", "border: 1px solid #d0d0d0");
        // Each ChildContent is a RenderFragment lambda that runs when the child component renders
        // its content, not while this method runs. Values such as course are read at that later
        // time.
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(jumbotron =>
        {
            jumbotron.AddMarkupContent(5, "<h1>Osallistujan tiedot</h1>\n");

            jumbotron.OpenComponent<Row>(6);
            jumbotron.AddAttribute(7, "Class", "member-row");
            jumbotron.AddAttribute(8, "ChildContent", (RenderFragment)(row =>
            {
                row.OpenComponent<Column>(9);
                // Widths are set per breakpoint: 2 of 12 on widescreen, 6 on desktop, 12 on
                // tablet. The five header columns add up to 2+2+2+4+2 = 12 on widescreen.
                row.AddAttribute(10, "ColumnSize", ColumnSize.Is2.OnWidescreen.Is6.OnDesktop.Is12.OnTablet);
                row.AddAttribute(11, "ChildContent", (RenderFragment)(column =>
                {
                    column.AddMarkupContent(12, "<h5>Jäsennumero</h5>\n        ");
                    column.OpenComponent<Link>(13);
                    column.AddAttribute(14, "To", "#");
                    // The link targets "#" and its click is forwarded to OnEditClicked, which
                    // carries no member data.
                    column.AddAttribute(15, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, OnMemberClicked));
                    column.AddAttribute(16, "Color", Color.Primary);
                    column.AddAttribute(17, "ChildContent", (RenderFragment)(link =>
                    {
                        link.AddContent(18, Member.MemberNumber);
                    }));
                    column.CloseComponent();
                }));
                row.CloseComponent();
                row.AddMarkupContent(19, "\n    ");

                row.OpenComponent<Column>(20);
                row.AddAttribute(21, "ColumnSize", ColumnSize.Is2.OnWidescreen.Is6.OnDesktop.Is12.OnTablet);
                row.AddAttribute(22, "ChildContent", (RenderFragment)(column =>
                {
                    column.AddMarkupContent(23, "<h5>Nimi</h5>\n        ");
                    column.AddContent(24, Member.Name);
                }));
                row.CloseComponent();
                row.AddMarkupContent(25, "\n    ");

                row.OpenComponent<Column>(26);
                row.AddAttribute(27, "ColumnSize", ColumnSize.Is2.OnWidescreen.Is6.OnDesktop.Is12.OnTablet);
                row.AddAttribute(28, "ChildContent", (RenderFragment)(column =>
                {
                    column.AddMarkupContent(29, "<h5>Syntymävuosi</h5>\n        ");
                    column.AddContent(30, Member.YearOfBirth);
                }));
                row.CloseComponent();
                row.AddMarkupContent(31, "\n    ");

                row.OpenComponent<Column>(32);
                row.AddAttribute(33, "ColumnSize", ColumnSize.Is4.OnWidescreen.Is6.OnDesktop.Is12.OnTablet);
                row.AddAttribute(34, "ChildContent", (RenderFragment)(column =>
                {
                    column.AddMarkupContent(35, "<h5>Osoite</h5>\n        ");
                    // The three address parts are joined with literal ", " separators without any
                    // check, so an empty part still leaves its commas.
                    column.AddContent(36, Member.Address);
                    column.AddContent(37, ", ");
                    column.AddContent(38, Member.PostalCode);
                    column.AddContent(39, ", ");
                    column.AddContent(40, Member.City);
                }));
                row.CloseComponent();
                row.AddMarkupContent(41, "\n    ");

                row.OpenComponent<Column>(42);
                row.AddAttribute(43, "ColumnSize", ColumnSize.Is2.OnWidescreen.Is6.OnDesktop.Is12.OnTablet);
                row.AddAttribute(44, "ChildContent", (RenderFragment)(column =>
                {
                    column.OpenComponent<Button>(45);
                    column.AddAttribute(46, "Color", Color.Primary);
                    column.AddAttribute(47, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, OnEnrollButtonClicked));
                    column.AddAttribute(48, "ChildContent", (RenderFragment)(button =>
                    {
                        button.AddContent(49, "Ilmoita kurssille");
                    }));
                    column.CloseComponent();
                }));
                row.CloseComponent();
            }));
            jumbotron.CloseComponent();
            jumbotron.AddMarkupContent(50, "\n");
            jumbotron.AddMarkupContent(51, "<h2>Kurssit</h2>");

            // Select pairs each course with its zero-based index, swapped to (i, e) so the
            // deconstruction yields the index first. Each iteration has its own course variable,
            // so every row's lambdas and click handlers use their own course.
            foreach (var (index, course) in Courses.Select((e, i) => (i, e)))
            {
                jumbotron.OpenComponent<Row>(52);
                jumbotron.AddAttribute(53, "Class", MemberRowClass(index));
                jumbotron.AddAttribute(54, "ChildContent", (RenderFragment)(row =>
                {
                    row.OpenComponent<Column>(55);
                    row.AddAttribute(56, "ColumnSize", ColumnSize.Is2.OnWidescreen.Is6.OnDesktop.IsFull.OnTablet);
                    row.AddAttribute(57, "ChildContent", (RenderFragment)(column =>
                    {
                        column.AddMarkupContent(58, "<h5>Kurssi</h5>\n            ");
                        column.AddContent(59, course.Course.Name);
                        column.AddContent(60, ", ");
                        column.AddContent(61, course.Course.Description);
                    }));
                    row.CloseComponent();
                    row.AddMarkupContent(62, "\n        ");

                    row.OpenComponent<Column>(63);
                    row.AddAttribute(64, "ColumnSize", ColumnSize.Is2.OnWidescreen.Is6.OnDesktop.IsFull.OnTablet);
                    row.AddAttribute(65, "ChildContent", (RenderFragment)(column =>
                    {
                        column.AddMarkupContent(66, "<h5>Kurssi alkaa</h5>\n            ");
                        // The custom format gives the culture's full day name, then day.month.year
                        // without leading zeros, then 24-hour time.
                        column.AddContent(67, course.Course.Start.ToString("dddd, d.M.yyyy, HH:mm"));
                    }));
                    row.CloseComponent();
                    row.AddMarkupContent(68, "\n        ");

                    row.OpenComponent<Column>(69);
                    row.AddAttribute(70, "ColumnSize", ColumnSize.Is2.OnWidescreen.Is6.OnDesktop.IsFull.OnTablet);
                    row.AddAttribute(71, "ChildContent", (RenderFragment)(column =>
                    {
                        column.AddMarkupContent(72, "<h5>Seuraava kurssikerta</h5>");
                        // When there is no next event, the column shows only its heading.
                        if (course.Course.NextEvent != null)
                        {
                            column.AddContent(73, course.Course.NextEvent.Start.ToString("dddd, d.M.yyyy, HH:mm"));
                        }
                    }));
                    row.CloseComponent();
                    row.AddMarkupContent(74, "\n        ");

                    row.OpenComponent<Column>(75);
                    // On widescreen, the four fixed columns take 2+2+2+1 = 7 units. The optional
                    // extras column adds 4 and the optional cancel column adds 1, for 12 when both
                    // appear.
                    row.AddAttribute(76, "ColumnSize", ColumnSize.Is1.OnWidescreen.Is6.OnDesktop.IsFull.OnTablet);
                    row.AddAttribute(77, "ChildContent", (RenderFragment)(column =>
                    {
                        column.AddMarkupContent(78, "<h5># / #</h5>\n            ");
                        column.AddContent(79, course.Course.ParticipantCount);
                        column.AddContent(80, " / ");
                        column.AddContent(81, course.Course.MaxPax);
                    }));
                    row.CloseComponent();

                    if (ExtraEditingEnabled)
                    {
                        row.OpenComponent<Column>(82);
                        row.AddAttribute(83, "ColumnSize", ColumnSize.Is4.OnWidescreen.Is6.OnDesktop.IsFull.OnTablet);
                        row.AddAttribute(84, "ChildContent", (RenderFragment)(column =>
                        {
                            column.AddMarkupContent(85, "<h5>Lisäpalvelut</h5>\n                ");
                            column.OpenElement(86, "ul");
                            column.AddAttribute(87, "style", "padding-inline-start: 20px");
                            // Walks the course's offered extras and lists only those whose Id
                            // appears in the participant's Extras. The list therefore follows the
                            // course's order, and participant ids the course does not offer are
                            // never shown.
                            foreach (CourseExtraModel extra in course.Course.Extras)
                            {
                                if (course.Participant.Extras.Contains(extra.Id))
                                {
                                    column.OpenElement(88, "li");
                                    column.AddContent(89, extra.Name);
                                    column.AddContent(90, ", ");
                                    // Price is written with its default string conversion, without
                                    // any currency formatting.
                                    column.AddContent(91, extra.Price);
                                    column.CloseElement();
                                }
                            }
                            // The edit link is always the last list item, even when no extras are
                            // chosen, so the user can still add some.
                            column.OpenElement(92, "li");
                            column.OpenComponent<Link>(93);
                            column.AddAttribute(94, "To", "#");
                            // The lambda captures this row's course, so the parent receives the
                            // model of the row whose link was clicked.
                            column.AddAttribute(95, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnEditExtrasButtonClicked(course)));
                            column.AddAttribute(96, "ChildContent", (RenderFragment)(link =>
                            {
                                link.AddContent(97, "Muokkaa");
                            }));
                            column.CloseComponent();
                            column.CloseElement();
                            // The first CloseElement closes the edit link's li and the second
                            // closes the ul. They must match the earlier OpenElement calls, or the
                            // tree would be left unbalanced.
                            column.CloseElement();
                        }));
                        row.CloseComponent();
                    }

                    // A course without LastCancelDate never shows the button. The check against
                    // local DateTime.Now runs only on render, so after the deadline passes the
                    // button stays visible until the component renders again.
                    if (course.Course.LastCancelDate.HasValue && course.Course.LastCancelDate.Value > DateTime.Now)
                    {
                        row.OpenComponent<Column>(98);
                        // This column sets no tablet size, unlike the other course columns.
                        row.AddAttribute(99, "ColumnSize", ColumnSize.Is1.OnWidescreen.Is12.OnDesktop);
                        row.AddAttribute(100, "ChildContent", (RenderFragment)(column =>
                        {
                            column.OpenComponent<Button>(101);
                            column.AddAttribute(102, "Color", Color.Secondary);
                            // Only the participant record is sent, so the parent must identify the
                            // course from it.
                            column.AddAttribute(103, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnCancelButtonClicked(course.Participant)));
                            column.AddAttribute(104, "ChildContent", (RenderFragment)(button =>
                            {
                                button.AddContent(105, "Peruuta");
                            }));
                            column.CloseComponent();
                        }));
                        row.CloseComponent();
                    }
                }));
                // Closes this course's Row. The next iteration opens a new one with the same
                // sequence numbers.
                jumbotron.CloseComponent();
            }
        }));
        builder.CloseComponent();
    }
}
