/*
 * Renders a Bootstrap modal dialog, built in code, that collects a new course's details and
 * creates the course through the course service. The constructor fills one CourseModelForm with
 * defaults, and OnInitialized wraps that same object in an EditContext. Each form field writes its
 * edits straight back into that object. Callers show the dialog with OpenAsync, which asks
 * JavaScript to open the element whose id the render tree sets. When the EditForm passes
 * data-annotation validation, HandleValidSubmit sends the object to the service; on a non-null
 * result it closes the dialog and navigates to the new course's page.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Blazorise;
using BelriDex.Client.Services;
using BelriDex.Client.Shared.Components;
using BelriDex.Shared.Models.Course;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Logging;
using Microsoft.JSInterop;

namespace BelriDex.Client.Pages.Course.Components;

public class NewCourseModal : ComponentBase
{
    /// <summary>
    /// Used as the dialog root's id in the render tree and, prefixed with "#", as the selector
    /// passed to the JavaScript open and close calls, so the two uses must stay equal.
    /// </summary>
    private readonly string _newCourseModalId;
    /// <summary>
    /// Shared by the EditForm's id and the footer button's form attribute, which is how a button
    /// outside the form can still submit it.
    /// </summary>
    private readonly string _courseEditFormId;
    private string _modalTitle;
    private EditForm _editForm;
    private EditContext _editContext;
    /// <summary>
    /// The single model instance for the dialog's lifetime: the EditContext, every input binding
    /// and the create call all use this object. Replacing it after OnInitialized without also
    /// rebuilding _editContext would split validation from the bound values.
    /// </summary>
    private CourseModelForm _editCourseForm;

    [Inject]
    public NavigationManager NavigationManager { get; set; }

    [Inject]
    public ICourseService CourseService { get; set; }

    [Inject]
    public IJSRuntime JsRuntime { get; set; }

    [Inject]
    public ILogger<NewCourseModal> Logger { get; set; }

    public NewCourseModal()
    {
        _newCourseModalId = "newCourseModalId";
        _courseEditFormId = "courseEditFormId";
        _modalTitle = "Lisää uusi kurssi";
        // Defaults are computed once, when the instance is created, from the local date. For
        // example, if today is a Monday, the course starts Tuesday at 18:00, registration opens
        // Tuesday at midnight and closes the Tuesday after that (today plus eight days).
        _editCourseForm = new CourseModelForm()
        {
            Name = "Uusi kurssi",
            Start = DateTime.Today.AddDays(1).AddHours(18),
            Description = "Uusi kurssi",
            MaxPax = 10,
            MinPax = 3,
            Pay = 30,
            Price = 100,
            RegistrationStart = DateTime.Today.AddDays(1),
            RegistrationEnd = DateTime.Today.AddDays(8),
            ShowInPublicRegistration = false,
            Duration = 100
        };
    }

    protected override void OnInitialized()
    {
        // The EditContext tracks the same object the constructor built, so validation and field
        // state follow the bound values. The EditForm receives this context rather than a Model,
        // because Blazor's EditForm accepts only one of the two.
        _editContext = new EditContext(_editCourseForm);
    }

    /// <summary>
    /// Reached only through the EditForm's OnValidSubmit, so it runs only after the validator finds
    /// no errors. A null result from CreateCourseAsync leaves the dialog open with the entered
    /// values. On success the dialog is closed first, then the browser is sent to the course page
    /// built from the returned Id.
    /// </summary>
    private async Task HandleValidSubmit()
    {
        var created = await CourseService.CreateCourseAsync(_editCourseForm);
        if (created != null)
        {
            await JsRuntime.InvokeVoidAsync("bootstrapInterop.closeModal", "#" + _newCourseModalId);
            NavigationManager.NavigateTo($"/course/{created.Id}");

        }
    }

    /// <summary>
    /// Needs a JavaScript function named bootstrapInterop.openModal to be loaded in the page; the
    /// selector built here must match the id rendered on the dialog root.
    /// </summary>
    public async Task OpenAsync()
    {
        await JsRuntime.InvokeVoidAsync("bootstrapInterop.openModal", "#" + _newCourseModalId);
    }

    /// <summary>
    /// Written by hand rather than from markup. The renderer uses the fixed sequence numbers to
    /// match frames between renders, so they must stay unique, constant literals and must never be
    /// computed at run time.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "modal fade");
        builder.AddAttribute(2, "id", _newCourseModalId);
        builder.AddAttribute(3, "tabindex", "-1");
        builder.AddAttribute(4, "role", "dialog");
        // Points at the id given to the title heading below.
        builder.AddAttribute(5, "aria-labelledby", "editEventModalLabel");
        builder.AddAttribute(6, "aria-hidden", "true");
        // The inline z-index with !important overrides the stacking order that the modal classes
        // would otherwise apply.
        builder.AddAttribute(7, "style", "z-index: 1054 !important");

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "modal-dialog modal-lg");
        builder.AddAttribute(10, "role", "document");

        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "modal-content");

        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "modal-header");
        builder.OpenElement(15, "h5");
        builder.AddAttribute(16, "class", "modal-title");
        builder.AddAttribute(17, "id", "editEventModalLabel");
        builder.AddContent(18, _modalTitle);
        builder.CloseElement();
        // Closing is handled in the browser by Bootstrap's data-dismiss attribute, not by a Blazor
        // event, so no C# code runs when the user closes the dialog this way.
        builder.AddMarkupContent(19, "<button type=\"button\" class=\"close\" data-dismiss=\"modal\" aria-label=\"Close\"><span aria-hidden=\"true\">&times;</span></button>");
        builder.CloseElement();

        builder.OpenElement(20, "div");
        builder.AddAttribute(21, "class", "modal-body");
        builder.OpenComponent<EditForm>(22);
        builder.AddAttribute(23, "id", _courseEditFormId);
        builder.AddAttribute(24, "EditContext", _editContext);
        // The callback is created with this component as its receiver, so the component re-renders
        // after the submit handler completes.
        builder.AddAttribute(25, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleValidSubmit));
        // The EditContext argument is ignored; the form content comes from BuildFormFields, which
        // reads the component's own fields instead.
        builder.AddAttribute(26, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormFields));
        builder.AddComponentReferenceCapture(27, value => _editForm = (EditForm)value);
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(28, "div");
        builder.AddAttribute(29, "class", "modal-footer");
        builder.AddMarkupContent(30, "<button type=\"button\" class=\"btn btn-secondary\" data-dismiss=\"modal\">Peruuta</button>");
        builder.OpenElement(31, "button");
        builder.AddAttribute(32, "type", "submit");
        // The form attribute ties this button to the EditForm's form element by id. Clicking it
        // triggers the EditForm's submit and validation even though the button sits in the footer,
        // outside the form.
        builder.AddAttribute(33, "form", _courseEditFormId);
        builder.AddAttribute(34, "class", "btn btn-primary");
        builder.AddContent(35, "Tallenna");
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Runs as its own render fragment, so its sequence numbers restart at 0, independent of
    /// BuildRenderTree. Every input follows the same pattern: the current value, a callback that
    /// writes the new value into _editCourseForm, and an expression naming the property.
    /// </summary>
    private void BuildFormFields(RenderTreeBuilder builder)
    {
        // Must sit inside the EditForm so it picks up the cascaded EditContext and checks the
        // model's data annotation attributes on submit and whenever a field changes.
        builder.OpenComponent<DataAnnotationsValidator>(0);
        builder.CloseComponent();

        // Name
        builder.OpenElement(1, "div");
        builder.AddAttribute(2, "class", "form-group row");
        builder.AddMarkupContent(3, "<label class=\"col-sm-4 col-form-label font-weight-bold\">Nimi</label>");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "col-sm-8");
        builder.OpenComponent<InputText>(6);
        builder.AddAttribute(7, "class", "form-control form-control-sm");
        builder.AddAttribute(8, "Value", _editCourseForm.Name);
        builder.AddAttribute(9, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _editCourseForm.Name = value));
        // The ValueExpression tells the EditContext which model property this input edits, for
        // validation messages and change tracking; Blazor's input components throw an exception
        // without it.
        builder.AddAttribute(10, "ValueExpression", (Expression<Func<string>>)(() => _editCourseForm.Name));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        // Description
        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "form-group row");
        builder.AddMarkupContent(13, "<label class=\"col-sm-4 col-form-label font-weight-bold\">Kurssin kuvaus</label>");
        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "col-sm-8");
        builder.OpenComponent<InputTextArea>(16);
        builder.AddAttribute(17, "class", "form-control form-control-sm ");
        builder.AddAttribute(18, "Value", _editCourseForm.Description);
        builder.AddAttribute(19, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _editCourseForm.Description = value));
        builder.AddAttribute(20, "ValueExpression", (Expression<Func<string>>)(() => _editCourseForm.Description));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        // Start date and time
        builder.OpenElement(21, "div");
        builder.AddAttribute(22, "class", "form-group row");
        builder.AddMarkupContent(23, "<label class=\"col-sm-4 col-form-label font-weight-bold\">Kurssi alkaa</label>");
        builder.OpenElement(24, "div");
        builder.AddAttribute(25, "class", "col-sm-8");
        builder.OpenElement(26, "div");
        builder.AddAttribute(27, "class", "input-group");
        // A Blazorise date picker fills Date, while the TimePicker2 below fills the separate
        // string property StartTime.
        builder.OpenComponent<DatePicker<DateTime>>(28);
        builder.AddAttribute(29, "class", "width-100");
        builder.AddAttribute(30, "DisplayFormat", "dd.MM.yyyy");
        builder.AddAttribute(31, "Size", Size.Small);
        builder.AddAttribute(32, "Date", _editCourseForm.Date);
        builder.AddAttribute(33, "DateChanged", EventCallback.Factory.Create<DateTime>(this, value => _editCourseForm.Date = value));
        builder.AddAttribute(34, "DateExpression", (Expression<Func<DateTime>>)(() => _editCourseForm.Date));
        builder.CloseComponent();
        builder.AddMarkupContent(35, "<div class=\"input-group-prepend input-group-append\"><div class=\"input-group-text\"><i class=\"fas fa-calendar\"></i></div></div>");
        builder.OpenComponent<TimePicker2>(36);
        builder.AddAttribute(37, "class", "form-control form-control-sm");
        builder.AddAttribute(38, "Value", _editCourseForm.StartTime);
        builder.AddAttribute(39, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _editCourseForm.StartTime = value));
        builder.AddAttribute(40, "ValueExpression", (Expression<Func<string>>)(() => _editCourseForm.StartTime));
        builder.CloseComponent();
        builder.AddMarkupContent(41, "<div class=\"input-group-append\"><div class=\"input-group-text\"><i class=\"fas fa-clock\"></i></div></div>");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // Session duration
        builder.OpenElement(42, "div");
        builder.AddAttribute(43, "class", "form-group row");
        builder.AddMarkupContent(44, "<label class=\"col-sm-4 col-form-label font-weight-bold\">Kurssikerran kesto</label>");
        builder.OpenElement(45, "div");
        builder.AddAttribute(46, "class", "col-sm-8");
        builder.OpenElement(47, "div");
        builder.AddAttribute(48, "class", "input-group input-group-sm");
        // When the text can't be parsed as an int, for example an empty box, InputNumber keeps the
        // previous value and reports a validation message.
        builder.OpenComponent<InputNumber<int>>(49);
        builder.AddAttribute(50, "class", "form-control form-control-sm width-75");
        builder.AddAttribute(51, "Value", _editCourseForm.Duration);
        builder.AddAttribute(52, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _editCourseForm.Duration = value));
        builder.AddAttribute(53, "ValueExpression", (Expression<Func<int>>)(() => _editCourseForm.Duration));
        builder.CloseComponent();
        builder.AddMarkupContent(54, "<div class=\"input-group-append\"><div class=\"input-group-text\">minuuttia</div></div>");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // Registration start
        builder.OpenElement(55, "div");
        builder.AddAttribute(56, "class", "form-group row");
        builder.AddMarkupContent(57, "<label class=\"col-sm-4 col-form-label font-weight-bold\">Ilmoittautuminen alkaa</label>");
        builder.OpenElement(58, "div");
        builder.AddAttribute(59, "class", "col-sm-8");
        builder.OpenComponent<DatePicker<DateTime>>(60);
        builder.AddAttribute(61, "class", "width-100");
        builder.AddAttribute(62, "Size", Size.Small);
        builder.AddAttribute(63, "DisplayFormat", "dd.MM.yyyy");
        builder.AddAttribute(64, "Date", _editCourseForm.RegistrationStart);
        builder.AddAttribute(65, "DateChanged", EventCallback.Factory.Create<DateTime>(this, value => _editCourseForm.RegistrationStart = value));
        builder.AddAttribute(66, "DateExpression", (Expression<Func<DateTime>>)(() => _editCourseForm.RegistrationStart));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        // Registration end
        builder.OpenElement(67, "div");
        builder.AddAttribute(68, "class", "form-group row");
        builder.AddMarkupContent(69, "<label class=\"col-sm-4 col-form-label font-weight-bold\">Ilmoittautuminen päättyy</label>");
        builder.OpenElement(70, "div");
        builder.AddAttribute(71, "class", "col-sm-8");
        builder.OpenComponent<DatePicker<DateTime>>(72);
        builder.AddAttribute(73, "class", "width-100");
        builder.AddAttribute(74, "Size", Size.Small);
        builder.AddAttribute(75, "DisplayFormat", "dd.MM.yyyy");
        builder.AddAttribute(76, "Date", _editCourseForm.RegistrationEnd);
        builder.AddAttribute(77, "DateChanged", EventCallback.Factory.Create<DateTime>(this, value => _editCourseForm.RegistrationEnd = value));
        builder.AddAttribute(78, "DateExpression", (Expression<Func<DateTime>>)(() => _editCourseForm.RegistrationEnd));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        // Minimum participants
        builder.OpenElement(79, "div");
        builder.AddAttribute(80, "class", "form-group row");
        builder.AddMarkupContent(81, "<label class=\"col-sm-4 col-form-label font-weight-bold\">Toteutumiskynnys</label>");
        builder.OpenElement(82, "div");
        builder.AddAttribute(83, "class", "col-sm-8");
        // Uses the same binding pattern as the duration field; MinPax and MaxPax are bound
        // independently of each other here.
        builder.OpenComponent<InputNumber<int>>(84);
        builder.AddAttribute(85, "class", "form-control form-control-sm width-100");
        builder.AddAttribute(86, "Value", _editCourseForm.MinPax);
        builder.AddAttribute(87, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _editCourseForm.MinPax = value));
        builder.AddAttribute(88, "ValueExpression", (Expression<Func<int>>)(() => _editCourseForm.MinPax));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        // Maximum participants
        builder.OpenElement(89, "div");
        builder.AddAttribute(90, "class", "form-group row");
        builder.AddMarkupContent(91, "<label class=\"col-sm-4 col-form-label font-weight-bold\">Max osallistujia</label>");
        builder.OpenElement(92, "div");
        builder.AddAttribute(93, "class", "col-sm-8");
        builder.OpenComponent<InputNumber<int>>(94);
        builder.AddAttribute(95, "class", "form-control form-control-sm width-100");
        builder.AddAttribute(96, "Value", _editCourseForm.MaxPax);
        builder.AddAttribute(97, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _editCourseForm.MaxPax = value));
        builder.AddAttribute(98, "ValueExpression", (Expression<Func<int>>)(() => _editCourseForm.MaxPax));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
    }
}
