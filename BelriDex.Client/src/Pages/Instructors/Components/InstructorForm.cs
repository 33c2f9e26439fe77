/*
 * Loads one instructor by Id and shows their profile as a card holding a form that is either
 * read-only or editable, then saves edits through the instructor service. OnInitializedAsync reads
 * the authentication state, fetches tenant settings and the instructor, sets the edit and admin
 * flags, and fills a checkbox dictionary with one entry per language. BuildRenderTree draws the
 * header buttons, an EditForm whose content comes from BuildFormContent, and three modals whose
 * captured references the Show* handlers open. The shared _editing flag switches every row between
 * plaintext and editable and shows the submit button. HandleValidSubmitAsync then sends the edited
 * fields and replaces _instructor with the service's reply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Blazored.FluentValidation;
using BelriDex.Client.Extensions;
using BelriDex.Client.Pages.Event.Components;
using BelriDex.Client.Services;
using BelriDex.Client.Shared.Components;
using BelriDex.Shared.Enums;
using BelriDex.Shared.Models.Settings;
using BelriDex.Shared.Models.User;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace BelriDex.Client.Pages.Instructors.Components;

/// <summary>
/// All markup comes from the BuildRenderTree override below, which uses explicit, fixed sequence
/// numbers.
/// </summary>
public class InstructorForm : ComponentBase
{
    [Inject]
    IInstructorService InstructorService { get; set; }

    [Inject]
    IAppDataService AppDataService { get; set; }

    [CascadingParameter]
    private Task<AuthenticationState> AuthenticationStateTask { get; set; }

    /// <summary>
    /// The instructor to load and update. It is also passed to PayGradeModal and ApiKeyModal, and
    /// compared with the signed-in user's instructor id to decide _canEdit.
    /// </summary>
    [Parameter]
    public int Id { get; set; }

    /// <summary>
    /// Starts as an empty model so a render that happens while OnInitializedAsync is still awaiting
    /// has an object to read from.
    /// </summary>
    private InstructorModel _instructor = new();

    private TenantSettingModel _tenantSettingModel = new();

    private PayGradeModal _payGradeModalRef;

    private ChangePasswordModal _changePasswordModalRef;

    private ApiKeyModal _apiKeyModalRef;

    /// <summary>
    /// Used for every row except Email while not editing. The readonly entry with an empty value
    /// still makes the HTML attribute present, and rows only affects the textarea rows.
    /// </summary>
    private readonly IReadOnlyDictionary<string, object> _readOnlyAttributes = new Dictionary<string, object>
    {
        {"readonly", string.Empty},
        {"class", "form-control-plaintext"},
        {"rows", "5"}
    };

    private readonly IReadOnlyDictionary<string, object> _editableAttributes = new Dictionary<string, object>
    {
        {"class", "form-control"},
        {"rows", "5"}
    };

    /// <summary>
    /// Email always gets this set, whatever _editing is, so the email is never editable in this
    /// form.
    /// </summary>
    private readonly IReadOnlyDictionary<string, object> _emailAttributes = new Dictionary<string, object>
    {
        {"readonly", true},
        {"class", "form-control-plaintext"}
    };

    /// <summary>
    /// Maps each language to whether it is ticked. The edit checkboxes bind here rather than to
    /// _instructor.Languages, and the request's Languages list is rebuilt from the true entries on
    /// submit.
    /// </summary>
    private Dictionary<LanguageType, bool> _languageDict = new();

    private bool _editing;

    private bool _loading;

    /// <summary>
    /// True for administrators or for the instructor viewing their own record. It gates the iCal
    /// and edit-toggle buttons.
    /// </summary>
    private bool _canEdit;

    /// <summary>
    /// Gates the password, Active, group select and pay grade controls.
    /// </summary>
    private bool _isAdmin;

    private IReadOnlyDictionary<string, object> GetAdditionalAttributes()
    {
        if (!_editing)
        {
            return _readOnlyAttributes;
        }

        return _editableAttributes;
    }

    protected override async Task OnInitializedAsync()
    {
        var authState = await AuthenticationStateTask;
        _loading = true;

        _tenantSettingModel = await AppDataService.GetTenantSettingAsync();

        // Example: a non-admin whose instructor id is 5 gets _canEdit true when Id is 5 and false
        // when Id is 6, and _isAdmin false either way.
        _canEdit = authState.User.IsInRole("Administrator") || Id == authState.User.GetInstructorId();
        _isAdmin = authState.User.IsInRole("Administrator");
        _instructor = await InstructorService.GetInstructorAsync(Id);
        // GetValues lists every LanguageType, and the method group Contains is the value selector.
        // With Languages [Finnish, English], Finnish and English map to true and every other
        // language to false, so each enum value has a key.
        _languageDict = System.Enum.GetValues<LanguageType>().ToDictionary(k => k, _instructor.Languages.Contains);
        _loading = false;
    }

    /// <summary>
    /// The saved pay grade argument is not used. The instructor is fetched again so HasPayGrade and
    /// CurrentPayGrade show the new grade.
    /// </summary>
    private async Task OnPayGradeChangedAsync(InstructorPayGradeModel model)
    {
        _instructor = await InstructorService.GetInstructorAsync(Id, true);
    }

    private async Task HandleValidSubmitAsync()
    {
        // Email is not part of the request. Languages holds only the keys ticked in _languageDict,
        // so unticking every box sends an empty list.
        var request = new UpdateInstructorRequest
        {
            City = _instructor.City,
            Name = _instructor.Name,
            ShortName = _instructor.ShortName,
            Courses = _instructor.Courses,
            Memo = _instructor.Memo,
            Phone = _instructor.Phone,
            PhoneOther = _instructor.PhoneOther,
            PostalCode = _instructor.PostalCode,
            StreetAddress = _instructor.StreetAddress,
            Active = _instructor.Active,
            EnableEmailNotifications = _instructor.EnableEmailNotifications,
            Languages = _languageDict.Where(kvp => kvp.Value).Select(kvp => kvp.Key).ToList(),
            Group = _instructor.Group
        };

        _loading = true;
        // The reply replaces the model the EditForm is bound to, so later renders show the values
        // the service returned.
        _instructor = await InstructorService.UpdateInstructorAsync(_instructor.Id, request);
        _loading = false;
        _editing = false;
        StateHasChanged();
    }

    private void ToggleEditable()
    {
        // Leaving edit mode does not undo changes: edited values stay in _instructor and
        // _languageDict until a save or a reload.
        _editing = !_editing;
        StateHasChanged();
    }

    /// <summary>
    /// The modal references are set by reference capture when BuildRenderTree renders the modals,
    /// which it does on every render whatever the user's role.
    /// </summary>
    private async Task ShowApiKeyModal()
    {
        await _apiKeyModalRef.OpenAsync();
    }

    private async Task ShowPayGradeModal()
    {
        await _payGradeModalRef.OpenModal();
    }

    private async Task ShowChangePasswordModal()
    {
        // Hands the currently loaded instructor to the modal.
        await _changePasswordModalRef.OpenModalAsync(_instructor);
    }

    /// <summary>
    /// Each call site keeps a constant sequence number, even inside if blocks, so the diffing
    /// matches the same frames across renders whichever branches run.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "card overlay-container mb-2");
        builder.OpenComponent<SubLoading>(2);
        builder.AddAttribute(3, "Visible", _loading);
        builder.CloseComponent();

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "card-header navbar");
        builder.OpenElement(6, "span");
        builder.AddAttribute(7, "class", "navbar-brand h1 mb-0");
        builder.AddContent(8, _instructor.Name);
        builder.CloseElement();
        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "ml-auto");
        if (_canEdit)
        {
            builder.OpenElement(11, "button");
            builder.AddAttribute(12, "class", "btn btn-secondary");
            builder.AddAttribute(13, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowApiKeyModal));
            builder.AddContent(14, "iCal");
            builder.CloseElement();
            // Adds whitespace between the two inline buttons so they don't touch.
            builder.AddMarkupContent(15, "\n");
            builder.OpenElement(16, "button");
            // Editing gives "btn active btn-primary ", otherwise "btn btn-outline-primary".
            builder.AddAttribute(17, "class", "btn " + (_editing ? "active btn-primary " : "btn-outline-primary"));
            builder.AddAttribute(18, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleEditable));
            builder.AddMarkupContent(19, "<i class=\"fas fa-edit\"></i>");
            builder.CloseElement();
        }
        if (_isAdmin)
        {
            builder.OpenComponent<Blazorise.Button>(20);
            builder.AddAttribute(21, "Color", Blazorise.Color.Light);
            builder.AddAttribute(22, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, ShowChangePasswordModal));
            // The child fragment builds its own frames, so its sequence numbering starts again at
            // 0.
            builder.AddAttribute(23, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Vaihda salasana")));
            builder.CloseComponent();
        }
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(24, "div");
        builder.AddAttribute(25, "class", "card-body");
        builder.OpenComponent<EditForm>(26);
        builder.AddAttribute(27, "Model", _instructor);
        builder.AddAttribute(28, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleValidSubmitAsync));
        // The EditContext argument is ignored, and the BuildFormContent method group is returned
        // as the RenderFragment.
        builder.AddAttribute(29, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormContent));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        // Only the buttons that open the modals depend on the user's role; the modals themselves
        // always render.
        builder.OpenComponent<PayGradeModal>(30);
        builder.AddAttribute(31, "Id", Id);
        builder.AddAttribute(32, "OnInstructorPayGradeSavedCallback", EventCallback.Factory.Create<InstructorPayGradeModel>(this, OnPayGradeChangedAsync));
        builder.AddComponentReferenceCapture(33, value => _payGradeModalRef = (PayGradeModal)value);
        builder.CloseComponent();

        builder.OpenComponent<ChangePasswordModal>(34);
        builder.AddComponentReferenceCapture(35, value => _changePasswordModalRef = (ChangePasswordModal)value);
        builder.CloseComponent();

        builder.OpenComponent<ApiKeyModal>(36);
        builder.AddAttribute(37, "InstructorId", Id);
        builder.AddComponentReferenceCapture(38, value => _apiKeyModalRef = (ApiKeyModal)value);
        builder.CloseComponent();
    }

    /// <summary>
    /// Each row is wrapped in its own region, which starts a new sequence scope. That lets
    /// OpenFormRow's 0–6 and the inner 7 onward repeat in every row without clashing.
    /// </summary>
    private void BuildFormContent(RenderTreeBuilder builder)
    {
        // Hooks FluentValidation into the EditForm's EditContext, so HandleValidSubmitAsync runs
        // only when validation passes.
        builder.OpenComponent<FluentValidationValidator>(0);
        builder.CloseComponent();

        AddInputRow<InputText>(builder, 1, "Email", _emailAttributes, _instructor.Email, value => _instructor.Email = value, () => _instructor.Email);
        AddInputRow<InputText>(builder, 2, "Nimi", GetAdditionalAttributes(), _instructor.Name, value => _instructor.Name = value, () => _instructor.Name);
        AddInputRow<InputText>(builder, 3, "Takkinimi", GetAdditionalAttributes(), _instructor.ShortName, value => _instructor.ShortName = value, () => _instructor.ShortName);
        AddInputRow<InputText>(builder, 4, "Puhelin", GetAdditionalAttributes(), _instructor.Phone, value => _instructor.Phone = value, () => _instructor.Phone);
        AddInputRow<InputText>(builder, 5, "Puhelin (muu)", GetAdditionalAttributes(), _instructor.PhoneOther, value => _instructor.PhoneOther = value, () => _instructor.PhoneOther);
        AddInputRow<InputText>(builder, 6, "Katuosoite", GetAdditionalAttributes(), _instructor.StreetAddress, value => _instructor.StreetAddress = value, () => _instructor.StreetAddress);
        AddInputRow<InputText>(builder, 7, "Postinumero", GetAdditionalAttributes(), _instructor.PostalCode, value => _instructor.PostalCode = value, () => _instructor.PostalCode);
        AddInputRow<InputText>(builder, 8, "Postitoimipaikka", GetAdditionalAttributes(), _instructor.City, value => _instructor.City = value, () => _instructor.City);
        // AddCheckboxRow disables the checkbox outside edit mode instead of swapping attribute
        // sets.
        AddCheckboxRow(builder, 9, "Sähköposti-ilmoitukset päällä", _instructor.EnableEmailNotifications, value => _instructor.EnableEmailNotifications = value, () => _instructor.EnableEmailNotifications);

        builder.OpenRegion(10);
        OpenFormRow(builder, "Kielitaito");
        // Editing shows checkboxes bound to _languageDict. Otherwise flags are drawn from
        // _instructor.Languages, so unsaved ticks don't appear after toggling edit mode off.
        if (_editing)
        {
            AddLanguageCheck(builder, 7, LanguageType.Finnish);
            builder.AddMarkupContent(8, "\n");
            AddLanguageCheck(builder, 9, LanguageType.Swedish);
            builder.AddMarkupContent(10, "\n");
            AddLanguageCheck(builder, 11, LanguageType.English);
            builder.AddMarkupContent(12, "\n");
            AddLanguageCheck(builder, 13, LanguageType.German);
        }
        else
        {
            foreach (var language in _instructor.Languages)
            {
                // Every flag in the loop uses the same sequence numbers 14–17, and no key is set.
                builder.OpenComponent<Flag>(14);
                builder.AddAttribute(15, "CssClass", "d-inline-block mr-1");
                builder.AddAttribute(16, "CssStyle", "border: 1px solid lightgrey;");
                builder.AddAttribute(17, "Language", language);
                builder.CloseComponent();
            }
        }
        CloseFormRow(builder);
        builder.CloseRegion();

        AddInputRow<InputTextArea>(builder, 11, "Kurssit", GetAdditionalAttributes(), _instructor.Courses, value => _instructor.Courses = value, () => _instructor.Courses);
        AddInputRow<InputTextArea>(builder, 12, "Memo", GetAdditionalAttributes(), _instructor.Memo, value => _instructor.Memo = value, () => _instructor.Memo);

        if (_isAdmin)
        {
            AddCheckboxRow(builder, 13, "Aktiivinen", _instructor.Active, value => _instructor.Active = value, () => _instructor.Active);
        }

        // The group row appears only when the tenant enables grouping. Only an admin in edit mode
        // gets the select; everyone else sees plain text.
        if (_tenantSettingModel.InstructorGroupingEnabled)
        {
            builder.OpenRegion(14);
            OpenFormRow(builder, "Ryhmä");
            if (_isAdmin && _editing)
            {
                builder.OpenComponent<Blazorise.Select<string>>(7);
                builder.AddAttribute(8, "SelectedValue", _instructor.Group);
                builder.AddAttribute(9, "SelectedValueChanged", EventCallback.Factory.Create<string>(this, value => _instructor.Group = value));
                builder.AddAttribute(10, "SelectedValueExpression", (Expression<Func<string>>)(() => _instructor.Group));
                builder.AddAttribute(11, "ChildContent", (RenderFragment)(itemsBuilder =>
                {
                    itemsBuilder.OpenComponent<Blazorise.SelectItem<string>>(0);
                    // The first option has an empty value, so choosing it sets Group to an empty
                    // string.
                    itemsBuilder.AddAttribute(1, "Value", string.Empty);
                    itemsBuilder.AddAttribute(2, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(0, "Valitse")));
                    itemsBuilder.CloseComponent();
                    foreach (var item in _tenantSettingModel.InstructorGroupItems)
                    {
                        itemsBuilder.OpenComponent<Blazorise.SelectItem<string>>(3);
                        itemsBuilder.AddAttribute(4, "Value", item);
                        // Each loop pass has its own item variable, so each option shows its own
                        // text.
                        itemsBuilder.AddAttribute(5, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(0, item)));
                        itemsBuilder.CloseComponent();
                    }
                }));
                builder.CloseComponent();
            }
            else
            {
                builder.OpenComponent<Blazorise.Span>(12);
                builder.AddAttribute(13, "ChildContent", (RenderFragment)(content => content.AddContent(0, _instructor.Group)));
                builder.CloseComponent();
            }
            CloseFormRow(builder);
            builder.CloseRegion();
        }

        builder.OpenRegion(15);
        // Uses an inline-flex field class so the pay grade and its button sit on one line.
        OpenFormRow(builder, "Palkkataso", "col-sm-8 d-inline-flex align-items-center");
        if (_instructor.HasPayGrade)
        {
            builder.OpenComponent<PayGrade>(7);
            builder.AddAttribute(8, "model", _instructor.CurrentPayGrade);
            builder.CloseComponent();
        }
        if (_isAdmin)
        {
            builder.OpenComponent<Blazorise.Button>(9);
            builder.AddAttribute(10, "Color", Blazorise.Color.Primary);
            builder.AddAttribute(11, "Size", Blazorise.Size.Small);
            builder.AddAttribute(12, "Clicked", EventCallback.Factory.Create<MouseEventArgs>(this, ShowPayGradeModal));
            builder.AddAttribute(13, "Margin", Blazorise.Margin.Is2.FromStart);
            builder.AddAttribute(14, "ChildContent", (RenderFragment)(content =>
            {
                // The button reads Vaihda when a grade exists and Lisää otherwise. The two
                // branches use different sequence numbers.
                if (_instructor.HasPayGrade)
                {
                    content.AddMarkupContent(0, "<span>Vaihda</span>");
                    return;
                }
                content.AddMarkupContent(1, "<span>Lisää</span>");
            }));
            builder.CloseComponent();
        }
        CloseFormRow(builder);
        builder.CloseRegion();

        builder.OpenElement(16, "button");
        builder.AddAttribute(17, "type", "submit");
        // The submit button always renders but is hidden with d-none outside edit mode, so it
        // keeps its place in the tree.
        builder.AddAttribute(18, "class", "btn btn-primary " + (_editing ? "" : "d-none"));
        builder.AddContent(19, "Tallenna");
        builder.CloseElement();
    }

    /// <summary>
    /// Leaves two elements open, the row div and the field div. Each call must be followed by
    /// CloseFormRow, which closes exactly those two. It uses sequences 0–6, so callers continue
    /// from 7.
    /// </summary>
    private static void OpenFormRow(RenderTreeBuilder builder, string label, string fieldClass = "col-sm-8")
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "form-group row");
        builder.OpenElement(2, "label");
        builder.AddAttribute(3, "class", "col-sm-4 col-form-label");
        builder.AddContent(4, label);
        builder.CloseElement();
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", fieldClass);
    }

    private static void CloseFormRow(RenderTreeBuilder builder)
    {
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// TInput must accept Value, ValueChanged and ValueExpression of type string, as InputText and
    /// InputTextArea do. ValueExpression tells the EditContext which model field the input edits,
    /// for validation.
    /// </summary>
    private void AddInputRow<TInput>(RenderTreeBuilder builder, int sequence, string label, IReadOnlyDictionary<string, object> attributes,
        string value, Action<string> setValue, Expression<Func<string>> valueExpression) where TInput : IComponent
    {
        builder.OpenRegion(sequence);
        OpenFormRow(builder, label);
        builder.OpenComponent<TInput>(7);
        builder.AddAttribute(8, "AdditionalAttributes", attributes);
        builder.AddAttribute(9, "Value", value);
        // The setValue action becomes an EventCallback<string>, so each change writes straight
        // into _instructor and triggers a re-render.
        builder.AddAttribute(10, "ValueChanged", EventCallback.Factory.Create(this, setValue));
        builder.AddAttribute(11, "ValueExpression", valueExpression);
        builder.CloseComponent();
        CloseFormRow(builder);
        builder.CloseRegion();
    }

    /// <summary>
    /// Works like AddInputRow for booleans. It always uses InputCheckbox and sets disabled from
    /// _editing, so it takes no attribute set.
    /// </summary>
    private void AddCheckboxRow(RenderTreeBuilder builder, int sequence, string label, bool value, Action<bool> setValue, Expression<Func<bool>> valueExpression)
    {
        builder.OpenRegion(sequence);
        OpenFormRow(builder, label);
        builder.OpenComponent<InputCheckbox>(7);
        builder.AddAttribute(8, "disabled", !_editing);
        builder.AddAttribute(9, "Value", value);
        builder.AddAttribute(10, "ValueChanged", EventCallback.Factory.Create(this, setValue));
        builder.AddAttribute(11, "ValueExpression", valueExpression);
        builder.CloseComponent();
        CloseFormRow(builder);
        builder.CloseRegion();
    }

    /// <summary>
    /// Binds one language's checkbox two-way to its _languageDict entry. The language's flag is the
    /// check's label.
    /// </summary>
    private void AddLanguageCheck(RenderTreeBuilder builder, int sequence, LanguageType language)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<Blazorise.Check<bool>>(0);
        builder.AddAttribute(1, "Inline", true);
        builder.AddAttribute(2, "Checked", _languageDict[language]);
        builder.AddAttribute(3, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => _languageDict[language] = value));
        // Each call captures its own language, so the four checks read and write separate entries.
        builder.AddAttribute(4, "CheckedExpression", (Expression<Func<bool>>)(() => _languageDict[language]));
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(flagBuilder =>
        {
            flagBuilder.OpenComponent<Flag>(0);
            flagBuilder.AddAttribute(1, "CssStyle", "border: 1px solid lightgrey");
            flagBuilder.AddAttribute(2, "Language", language);
            flagBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }
}
