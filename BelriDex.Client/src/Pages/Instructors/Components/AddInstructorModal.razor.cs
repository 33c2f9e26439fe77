/*
 * Shows a dialog where a new instructor's email, name and display name are entered, checked and
 * sent to the instructor service. The render tree is built by hand: a Modal holds a Validations
 * block bound to one NewInstructorForm instance, each field is drawn by RenderField, and the
 * footer buttons call HideAsync and SaveNewInstructor. The Modal and Validations instances are
 * captured as references during rendering, so OpenAsync and saving only work after the first
 * render. A successful save refreshes the instructor list, hides the dialog and navigates to the
 * new instructor's page.
 */
namespace BelriDex.Client.Pages.Instructors.Components;

using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using Blazorise;
using BelriDex.Client.Services;
using BelriDex.Shared.Models.User;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

public class AddInstructorModal : ComponentBase
{
    /// <summary>
    /// Set by the reference capture in BuildRenderTree, and null until the component has rendered
    /// once.
    /// </summary>
    private Modal _addInstructorModal;
    /// <summary>
    /// Created once with the component and never replaced. Text typed in an earlier opening is
    /// still in the fields when the dialog opens again, and the Validations block binds to this
    /// same instance.
    /// </summary>
    private NewInstructorForm _newInstructorForm = new NewInstructorForm();
    private Validations _validations;
    private bool _loading;

    [Inject]
    private IInstructorService InstructorService { get; set; }

    [Inject]
    private NavigationManager NavigationManager { get; set; }

    /// <summary>
    /// Runs when the save button is clicked. Blazor re-renders an async handler's component when
    /// the handler first yields. Setting _loading before the create call therefore shows the button
    /// as busy during the request, and _loading is cleared on both the success path and the
    /// null-result path.
    /// </summary>
    private async Task SaveNewInstructor()
    {
    
// ValidateAll checks every Validation against the attributes on NewInstructorForm. Any failure
// stops here before anything is sent, and the messages show under the fields.
if (await _validations.ValidateAll() == false)
        {
            return;
        }
        _loading = true;
        var result = await InstructorService.CreateInstructorAsync(new CreateInstructorRequest()
        {
            Name = _newInstructorForm.Name,
            Email = _newInstructorForm.Email,
            ShortName = _newInstructorForm.ShortName,
            Roles = new List<string> { "Instructor" }
        });

        // A null result means no instructor was created. The dialog stays open with its values so
        // the user can try again.
        if (result is not null)
        {
            await InstructorService.GetInstructorsAsync(true);
            _loading = false;
            await _addInstructorModal.Hide();
            // Navigates inside the app, with no forced reload and no history replacement, to a
            // page path built from the Id in the create result.
            NavigationManager.NavigateTo($"/instructors/{result.Id}", false, false);
        }
        else
        {
            _loading = false;
        }
    }

    /// <summary>
    /// Clears messages left from an earlier attempt before showing the dialog. Both captured
    /// references must exist, so callers must wait until this component has rendered.
    /// </summary>
    public async Task OpenAsync()
    {
        await _validations.ClearAll();
        await _addInstructorModal.Show();
    }

    private async Task HideAsync()
    {
        await _addInstructorModal.Hide();
    }

    /// <summary>
    /// Sequence numbers restart at zero inside each ChildContent fragment because every fragment is
    /// its own render tree. They must stay fixed per position so Blazor can diff renders. Each
    /// reference capture follows its component's attributes.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Modal>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<ModalContent>(0);
            content.AddAttribute(1, "ChildContent", (RenderFragment)(modal =>
            {
                modal.OpenComponent<ModalHeader>(0);
                modal.AddAttribute(1, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenComponent<ModalTitle>(0);
                    header.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(0, "Uuden opettajan tiedot")));
                    header.CloseComponent();
                    header.AddMarkupContent(2, " ");
                    header.OpenComponent<CloseButton>(3);
                    header.CloseComponent();
                }));
                modal.CloseComponent();

                modal.OpenComponent<ModalBody>(2);
                modal.AddAttribute(3, "ChildContent", (RenderFragment)(body =>
                {
                    body.OpenComponent<Validations>(0);
                    // Auto mode validates each field as it changes. ValidateOnLoad false keeps the
                    // empty form from showing errors when it first appears.
                    body.AddAttribute(1, "Mode", ValidationMode.Auto);
                    body.AddAttribute(2, "Model", _newInstructorForm);
                    body.AddAttribute(3, "ValidateOnLoad", false);
                    body.AddAttribute(4, "ChildContent", (RenderFragment)(validations =>
                    {
                        validations.OpenComponent<Validation>(0);
                        // Each field gets its own Validation wrapper. The email field passes null
                        // as its placeholder, so RenderField leaves that attribute out.
                        validations.AddAttribute(1, "ChildContent", RenderField("Email", null,
                            () => _newInstructorForm.Email,
                            value => _newInstructorForm.Email = value,
                            () => _newInstructorForm.Email));
                        validations.CloseComponent();

                        validations.OpenComponent<Validation>(2);
                        validations.AddAttribute(3, "ChildContent", RenderField("Nimi", "Etunimi Sukunimi",
                            () => _newInstructorForm.Name,
                            value => _newInstructorForm.Name = value,
                            () => _newInstructorForm.Name));
                        validations.CloseComponent();

                        validations.OpenComponent<Validation>(4);
                        validations.AddAttribute(5, "ChildContent", RenderField("Näyttönimi", "Etunimi",
                            () => _newInstructorForm.ShortName,
                            value => _newInstructorForm.ShortName = value,
                            () => _newInstructorForm.ShortName,
                            "Näyttönimi näkyy HiihtääVaan näytöissä ja valikoissa."));
                        validations.CloseComponent();
                    }));
                    body.AddComponentReferenceCapture(5, value => _validations = (Validations)value);
                    body.CloseComponent();
                }));
                modal.CloseComponent();

                modal.OpenComponent<ModalFooter>(4);
                modal.AddAttribute(5, "ChildContent", (RenderFragment)(footer =>
                {
                    footer.OpenComponent<Button>(0);
                    footer.AddAttribute(1, "Color", Color.Secondary);
                    footer.AddAttribute(2, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, HideAsync));
                    footer.AddAttribute(3, "ChildContent", (RenderFragment)(button => button.AddContent(0, "Sulje")));
                    footer.CloseComponent();
                    footer.AddMarkupContent(4, " ");
                    footer.OpenComponent<Button>(5);
                    footer.AddAttribute(6, "Color", Color.Primary);
                    footer.AddAttribute(7, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, SaveNewInstructor));
                    footer.AddAttribute(8, "Loading", _loading);
                    footer.AddAttribute(9, "ChildContent", (RenderFragment)(button => button.AddContent(0, "Tallenna")));
                    footer.CloseComponent();
                }));
                modal.CloseComponent();
            }));
            content.CloseComponent();
        }));
        builder.AddComponentReferenceCapture(2, value => _addInstructorModal = (Modal)value);
        builder.CloseComponent();
    }

    /// <summary>
    /// Returns a fragment instead of drawing at once, so getValue runs on every render and the
    /// input always shows the form's current value. setValue is wrapped in an EventCallback with
    /// this component as receiver, so each change writes the form and re-renders the dialog. The
    /// expression tells the enclosing Validation which form property, and so which attributes, to
    /// check.
    /// </summary>
    private RenderFragment RenderField(string label, string placeholder, Func<string> getValue, Action<string> setValue, Expression<Func<string>> expression, string help = null) => validation =>
    {
        validation.OpenComponent<Field>(0);
        validation.AddAttribute(1, "Horizontal", true);
        validation.AddAttribute(2, "ChildContent", (RenderFragment)(field =>
        {
            field.OpenComponent<FieldLabel>(0);
            field.AddAttribute(1, "ColumnSize", ColumnSize.Is2);
            field.AddAttribute(2, "ChildContent", (RenderFragment)(fieldLabel => fieldLabel.AddContent(0, label)));
            field.CloseComponent();
            field.OpenComponent<FieldBody>(3);
            field.AddAttribute(4, "ColumnSize", ColumnSize.Is10);
            field.AddAttribute(5, "ChildContent", (RenderFragment)(fieldBody =>
            {
                fieldBody.OpenComponent<TextEdit>(0);
                // Skipping sequence number 1 when there is no placeholder is allowed, because the
                // numbers only need to increase.
                if (placeholder is not null)
                {
                    fieldBody.AddAttribute(1, "Placeholder", placeholder);
                }
                fieldBody.AddAttribute(2, "Text", getValue());
                fieldBody.AddAttribute(3, "TextChanged", EventCallback.Factory.Create<string>(this, setValue));
                fieldBody.AddAttribute(4, "TextExpression", expression);
                fieldBody.AddAttribute(5, "Feedback", (RenderFragment)(feedback =>
                {
                    feedback.OpenComponent<ValidationError>(0);
                    feedback.CloseComponent();
                }));
                fieldBody.CloseComponent();
                if (help is not null)
                {
                    fieldBody.OpenComponent<FieldHelp>(6);
                    fieldBody.AddAttribute(7, "ChildContent", (RenderFragment)(fieldHelp => fieldHelp.AddContent(0, help)));
                    fieldBody.CloseComponent();
                }
            }));
            field.CloseComponent();
        }));
        validation.CloseComponent();
    };
}

public class NewInstructorForm
{
    /// <summary>
    /// Both checks apply. An empty value fails Required, which rejects empty strings by default,
    /// and a filled value must also have email address form.
    /// </summary>
    [EmailAddress(ErrorMessage = "Sähköpostiosoite ei kelpaa")]
    [Required(ErrorMessage = "Sähköposti on pakollinen tieto")]
    public string Email { get; set; }

    [Required(ErrorMessage = "Nimi on pakollinen tieto")]
    public string Name { get; set; }

    [Required(ErrorMessage = "Näyttönimi on pakollinen tieto")]
    public string ShortName { get; set; }

    public void Reset()
    {
        Email = string.Empty;
        Name = string.Empty;
    }
}
