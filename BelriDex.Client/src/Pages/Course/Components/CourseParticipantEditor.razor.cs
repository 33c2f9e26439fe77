/*
 * Renders a Blazorise modal, built by hand with RenderTreeBuilder, for adding or editing one
 * course participant. On init it loads the current season's courses to fill a course dropdown. A
 * parent calls OpenAsync with a model and course id, and each form field then writes straight into
 * that model. On save, the FluentValidation rules run, the single participant goes through the
 * course service's upsert, OnParticipantsSaved is raised and the modal hides. The modal and form
 * references are captured while rendering, so OpenAsync and saving depend on the component having
 * rendered once.
 */
using System.Linq.Expressions;
using AutoMapper;
using Blazored.FluentValidation;
using Blazorise;
using BelriDex.Client.Services;
using BelriDex.Shared.Models;
using BelriDex.Shared.Models.Course;
using BelriDex.Shared.Models.Settings;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace BelriDex.Client.Pages.Course.Components;

public class CourseParticipantEditor : ComponentBase
{
    [Inject] private IMapper _mapper { get; set; }
    [Inject] private ICourseService _courseService { get; set; }
    [Inject] private IAppDataService _appDataService { get; set; }
    /// <summary>
    /// Filled by the reference capture in BuildRenderTree, so it is null until the first render has
    /// run.
    /// </summary>
    private Modal _modalRef;

    [Parameter] public EventCallback OnParticipantsSaved { get; set; }

    /// <summary>
    /// The course id handed to the upsert call; it comes from OpenAsync, not from the CourseId the
    /// dropdown writes into the model.
    /// </summary>
    private int _courseId { get; set; }

    /// <summary>
    /// An Id of 0 marks a new participant and gives the add title. If the model were null, null ==
    /// 0 is false, so the edit title is shown.
    /// </summary>
    private string _modalTitle =>
         _courseParticipantModel?.Id == 0
            ? "Lisää osallistuja"
            : "Muokkaa osallistujan tietoja";

    /// <summary>
    /// Set only around the save in HandleValidSubmitAsync.
    /// </summary>
    bool _loading;
    private EditForm _editForm;

    /// <summary>
    /// Starts as an empty model so the first render has an object to bind the fields to before
    /// OpenAsync supplies the real one.
    /// </summary>
    private CourseParticipantModel _courseParticipantModel =
            new CourseParticipantModel();

    /// <summary>
    /// Starts empty, so the course dropdown has no options until OnInitializedAsync has loaded the
    /// list.
    /// </summary>
    private ICollection<CourseListModel> _courses =
            new List<CourseListModel>();

    protected override async Task OnInitializedAsync()
    {
        SeasonModel season = await _appDataService.GetCurrentSeasonAsync();
        // Only courses within the current season's start and end dates are offered in the
        // dropdown.
        _courses = await _courseService.GetCoursesAsync(season.Start, season.End);
    }

    private async Task CloseAsync()
    {
        await _modalRef.Hide();
    }

    /// <summary>
    /// Keeps the caller's instance rather than a copy, so every field edit changes the caller's
    /// object, even if the modal is then cancelled.
    /// </summary>
    public async Task OpenAsync(
        CourseParticipantModel courseParticipantModel, int courseId)
    {
        _courseParticipantModel = courseParticipantModel;
        _courseId = courseId;

        await _modalRef.Show();
    }

    /// <summary>
    /// Wraps the one participant in a list because the service takes a collection. The parent is
    /// told before the modal hides, so it can refresh its data.
    /// </summary>
    private async Task HandleValidSubmitAsync()
    {
        _loading = true;

        await _courseService.UpsertCourseParticipantsAsync(_courseId,
                new List<CourseParticipantModel> { _courseParticipantModel },
                notifyAdded: false);

        await OnParticipantsSaved.InvokeAsync();

        await _modalRef.Hide();
        _loading = false;
    }

    /// <summary>
    /// Every sequence number is a fixed literal, so Blazor's diff matches the same frame on each
    /// render.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Modal>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)BuildModalContent);
        builder.AddComponentReferenceCapture(2, value => _modalRef = (Modal)value);
        builder.CloseComponent();
    }

    /// <summary>
    /// Each RenderFragment has its own frame range, so numbering restarts at 0 inside each nested
    /// lambda.
    /// </summary>
    private void BuildModalContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ModalContent>(0);
        builder.AddAttribute(1, "Style", "position: relative");
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<ModalHeader>(0);
            content.AddAttribute(1, "ChildContent", (RenderFragment)BuildHeader);
            content.CloseComponent();

            content.OpenComponent<ModalBody>(2);
            content.AddAttribute(3, "ChildContent", (RenderFragment)BuildBody);
            content.CloseComponent();

            content.OpenComponent<ModalFooter>(4);
            content.AddAttribute(5, "ChildContent", (RenderFragment)BuildFooter);
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void BuildHeader(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ModalTitle>(0);
        // _modalTitle is read on each render, so the title follows the current model's Id.
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(0, _modalTitle)));
        builder.CloseComponent();

        builder.OpenComponent<CloseButton>(2);
        builder.CloseComponent();
    }

    private void BuildBody(RenderTreeBuilder builder)
    {
        // EditForm builds its EditContext from Model, and builds a fresh one when OpenAsync swaps
        // in a different model object.
        builder.OpenComponent<EditForm>(0);
        builder.AddAttribute(1, "Model", _courseParticipantModel);
        builder.AddAttribute(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleValidSubmitAsync));
        // The EditContext argument is not used; the lambda just returns BuildFormFields as the
        // form's content.
        builder.AddAttribute(3, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormFields));
        // The footer's save button validates the form through this reference.
        builder.AddComponentReferenceCapture(4, value => _editForm = (EditForm)value);
        builder.CloseComponent();
    }

    private void BuildFormFields(RenderTreeBuilder builder)
    {
        // Attaches the FluentValidation rules for the model to the form's EditContext, which the
        // footer's Validate call then runs.
        builder.OpenComponent<FluentValidationValidator>(0);
        builder.CloseComponent();

        // Each field gets the current value, a setter into the model and an expression naming the
        // property; the expression ties the input and its message to the same field.
        AddFieldRow(builder, 1, "Nimi",
            InputWithValidation<InputText, string>(
                _courseParticipantModel.Name,
                value => _courseParticipantModel.Name = value,
                () => _courseParticipantModel.Name));

        AddFieldRow(builder, 2, "Puhelin",
            InputWithValidation<InputText, string>(
                _courseParticipantModel.Phone,
                value => _courseParticipantModel.Phone = value,
                () => _courseParticipantModel.Phone));

        AddFieldRow(builder, 3, "Paikkakunta",
            InputWithValidation<InputText, string>(
                _courseParticipantModel.City,
                value => _courseParticipantModel.City = value,
                () => _courseParticipantModel.City));

        // Year of birth is an int, so the text the user types is parsed by InputNumber before it
        // reaches the model.
        AddFieldRow(builder, 4, "Syntymävuosi",
            InputWithValidation<InputNumber<int>, int>(
                _courseParticipantModel.YearOfBirth,
                value => _courseParticipantModel.YearOfBirth = value,
                () => _courseParticipantModel.YearOfBirth));

        AddFieldRow(builder, 5, "Lisätiedot",
            InputWithValidation<InputTextArea, string>(
                _courseParticipantModel.AdditionalInformation,
                value => _courseParticipantModel.AdditionalInformation = value,
                () => _courseParticipantModel.AdditionalInformation,
                rows: "3"));

        // The course dropdown is passed as a method group, which converts to a RenderFragment.
        AddFieldRow(builder, 6, "Kurssi", BuildCourseSelect);

        AddFieldRow(builder, 7, "Huoltajan nimi",
            InputWithValidation<InputText, string>(
                _courseParticipantModel.ParentName,
                value => _courseParticipantModel.ParentName = value,
                () => _courseParticipantModel.ParentName));

        AddFieldRow(builder, 8, "Huoltajan puhelin",
            InputWithValidation<InputText, string>(
                _courseParticipantModel.ParentPhone,
                value => _courseParticipantModel.ParentPhone = value,
                () => _courseParticipantModel.ParentPhone));

        AddFieldRow(builder, 9, "Huoltajan email",
            InputWithValidation<InputText, string>(
                _courseParticipantModel.ParentEmail,
                value => _courseParticipantModel.ParentEmail = value,
                () => _courseParticipantModel.ParentEmail));
    }

    /// <summary>
    /// OpenRegion gives each row its own sequence space, so every row can reuse numbers 0 to 7
    /// while the sequence argument (1 to 9) keeps the rows apart.
    /// </summary>
    private static void AddFieldRow(RenderTreeBuilder builder, int sequence, string label, RenderFragment input)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "form-group row");

        builder.OpenElement(2, "label");
        builder.AddAttribute(3, "class", "col-sm-4 col-form-label");
        builder.AddContent(4, label);
        builder.CloseElement();

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "col-sm-8");
        builder.AddContent(7, input);
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Returns a fragment that holds the value passed in. BuildFormFields is rerun on each render,
    /// so that value is the model's current one.
    /// </summary>
    private RenderFragment InputWithValidation<TInput, TValue>(
        TValue value,
        Action<TValue> setValue,
        Expression<Func<TValue>> valueExpression,
        string rows = null)
        where TInput : InputBase<TValue>
    {
        return builder =>
        {
            builder.OpenComponent<TInput>(0);
            // Only the text area passes rows ("3"). Skipping number 1 is fine because sequence
            // numbers only need to increase.
            if (rows != null)
            {
                builder.AddAttribute(1, "rows", rows);
            }
            // A lowercase class is not a parameter of the input components, so it is passed on as
            // an attribute of the rendered element.
            builder.AddAttribute(2, "class", "form-control form-control-sm");
            builder.AddAttribute(3, "Value", value);
            builder.AddAttribute(4, "ValueChanged", EventCallback.Factory.Create<TValue>(this, setValue));
            builder.AddAttribute(5, "ValueExpression", valueExpression);
            builder.CloseComponent();

            // Uses the same expression as the input, so it shows the validation messages for just
            // that field.
            builder.OpenComponent<ValidationMessage<TValue>>(6);
            builder.AddAttribute(7, "For", valueExpression);
            builder.CloseComponent();
        };
    }

    private void BuildCourseSelect(RenderTreeBuilder builder)
    {
        // InputSelect<int> converts the chosen option's value string back to an int before calling
        // ValueChanged.
        builder.OpenComponent<InputSelect<int>>(0);
        builder.AddAttribute(1, "Class", "form-control form-control-sm width-200");
        builder.AddAttribute(2, "Value", _courseParticipantModel.CourseId);
        builder.AddAttribute(3, "ValueChanged",
            EventCallback.Factory.Create<int>(this, value => _courseParticipantModel.CourseId = value));
        builder.AddAttribute(4, "ValueExpression", (Expression<Func<int>>)(() => _courseParticipantModel.CourseId));
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(options =>
        {
            // One option per loaded course, with the course Id as the value and its Name as the
            // text.
            foreach (CourseListModel course in _courses)
            {
                options.OpenElement(0, "option");
                options.AddAttribute(1, "value", course.Id);
                options.AddContent(2, course.Name);
                options.CloseElement();
            }
        }));
        builder.CloseComponent();
    }

    private void BuildFooter(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Button>(0);
        builder.AddAttribute(1, "Color", Color.Secondary);
        // Cancel only hides the modal; any edits already written into the shared model stay there.
        builder.AddAttribute(2, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, CloseAsync));
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Peruuta")));
        builder.CloseComponent();

        // Save button; its click handler is below, since it sits in the footer, outside the
        // EditForm.
        builder.OpenComponent<Button>(4);
        builder.AddAttribute(5, "Color", Color.Primary);
        // The button is outside the EditForm, so it runs the form's rules itself before saving.
        builder.AddAttribute(6, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, () => _editForm.EditContext!.Validate() ? HandleValidSubmitAsync() : Task.CompletedTask));
        builder.AddAttribute(7, "Margin", Margin.Is1.FromStart);
        builder.AddAttribute(8, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Tallenna")));
        builder.CloseComponent();
    }
}
