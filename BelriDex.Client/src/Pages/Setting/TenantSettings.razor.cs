/*
 * Shows and saves one tenant's settings as a form that is built in code rather than in markup. On
 * first load the page fetches the setting model from IAppDataService into _form. Each control
 * reads a property of _form and writes back to it through a setter lambda, so _form holds all
 * edits until submit sends it to UpdateTenantSettingAsync. A logo upload goes through
 * UpdateInvoiceLogoAsync on its own path, apart from submit. Both calls put the returned model
 * into _form. The shared _loading flag drives both the overlay and the submit button while a call
 * runs.
 */
using System;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Blazorise;
using BelriDex.Client.Pages.Setting.Components;
using BelriDex.Client.Services;
using BelriDex.Client.Shared.Components;
using BelriDex.Shared.Models.Settings;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Localization;
using BelriDex.Shared.Models;

namespace BelriDex.Client.Pages.Setting
{
    [Microsoft.AspNetCore.Authorization.Authorize]
    [Route("/settings")]
    public class TenantSettings : ComponentBase
    {
        /// <summary>
        /// Starts as an empty model so the first render, which happens before the fetch finishes,
        /// has a non-null object to bind. The save and upload paths replace this reference with the
        /// model the service returns.
        /// </summary>
        private TenantSettingModel _form = new TenantSettingModel();
        /// <summary>
        /// Set on each service call and cleared after it. It is bound to the Loading overlay and to
        /// the submit button's Loading and Disabled, so a second submit can't start while a save is
        /// running.
        /// </summary>
        private bool _loading;

        [Inject] private IAppDataService AppDataService { get; set; }

        /// <summary>
        /// The framework renders once at the first await, so the overlay shows while the fetch
        /// runs. It renders again when the method returns, now with the fetched model.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            _loading = true;

            _form = await AppDataService.GetTenantSettingAsync(true);

            _loading = false;
        }

        protected async Task SubmitAsync()
        {
            _loading = true;
            // The model returned by the service replaces the edited one, so what shows after
            // saving is the stored state rather than the local edits. A failed save gives null,
            // and the edits stay.
            _form = await AppDataService.UpdateTenantSettingAsync(_form) ?? _form;
            _loading = false;
        }

        /// <summary>
        /// Wraps the stored base64 text in a data URI that the Image component can use as its
        /// Source directly. The media type is fixed to image/jpg whatever the bytes are.
        /// </summary>
        private string ImageFromBase64String(string imageData)
        {
            return $"data:image/jpg;base64,{imageData}";
        }

        /// <summary>
        /// Handles a file picked in the logo FileEdit. Only the first file is sent. An empty
        /// selection returns early, but the finally block still clears _loading and re-renders.
        /// Errors are only written to the console, and the form stays as it was.
        /// </summary>
        private async Task ImageChangedAsync(FileChangedEventArgs e)
        {
            try
            {
                _loading = true;

                var file = e.Files.FirstOrDefault();

                if (file == null)
                    return;

                using (MemoryStream stream = new MemoryStream())
                {
                    // The size limit is set to long.MaxValue, so the read imposes no upper bound
                    // on file size. The whole file is buffered in memory before the upload.
                    await using (var fileStream = file.OpenReadStream(long.MaxValue))
                        await fileStream.CopyToAsync(stream);
                    // CopyToAsync leaves the position at the end of the buffer. Without rewinding,
                    // the service would read from there and get no bytes.
                    stream.Seek(0, SeekOrigin.Begin);
                    // A failed upload gives null, and the form stays as it was.
                    _form = await AppDataService.UpdateInvoiceLogoAsync(file.Name, stream) ?? _form;
                }
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.Message);
            }
            finally
            {
                _loading = false;
                // Requests a render after every outcome, including the early return and the caught
                // error, so the overlay goes away and any new logo appears.
                StateHasChanged();
            }
        }

        /// <summary>
        /// Builds the page: the loading overlay, then a container with SettingsNav, then an
        /// EditForm. SettingsNav and the EditForm both receive the current _form reference. When
        /// _form is replaced, the EditForm gets a new Model and sets up a new edit context for it.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Loading>(0);
            builder.AddAttribute(1, "Visible", _loading);
            builder.CloseComponent();

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "container");

            builder.OpenComponent<SettingsNav>(4);
            builder.AddAttribute(5, "TenantSetting", _form);
            builder.CloseComponent();

            builder.OpenComponent<EditForm>(6);
            builder.AddAttribute(7, "Model", _form);
            // SubmitAsync runs only when the EditForm's validation passes on submit. The button
            // below is of type Submit, so clicking it triggers this.
            builder.AddAttribute(8, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SubmitAsync));
            // The EditContext argument is not used. Each render returns BuildFormFields as the
            // form's content, and it reads _form afresh every time.
            builder.AddAttribute(9, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormFields));
            builder.CloseComponent();

            builder.CloseElement();
        }

        /// <summary>
        /// Lays out every setting as a horizontal field. Each field gets its own outer sequence
        /// number, from 0 to 47, and the helpers wrap their inner numbers in regions. Disabled
        /// flags and the conditional blocks read _form during rendering, so toggling a checkbox
        /// changes what the next render shows.
        /// </summary>
        private void BuildFormFields(RenderTreeBuilder builder)
        {
            // Each setter lambda writes through the _form field, not through a captured model.
            // After a save or upload replaces _form, edits go into the new object.
            AddField(builder, 0, "Yrityksen/yhdistyksen nimi", ColumnSize.Is10, false, body =>
            {
                AddTextEdit(body, 0, _form.CompanyName, value => _form.CompanyName = value, () => _form.CompanyName);
                AddFieldHelp(body, 1, "Nimi näkyy kuitissa ja kurssilaskuissa (jos käytössä)");
            });

            AddField(builder, 1, "Sähköpostiosoite", ColumnSize.Is10, false, body =>
            {
                AddTextEdit(body, 0, _form.EmailReplyTo, value => _form.EmailReplyTo = value, () => _form.EmailReplyTo);
                AddFieldHelp(body, 1, "Sähköpostit asiakkaille lähetetään tästä osoitteesta. Esim. no-reply@hiihtokeskus.snow");
            });

            AddField(builder, 2, "Sähköpostinimi", ColumnSize.Is10, false, body =>
            {
                AddTextEdit(body, 0, _form.EmailFrom, value => _form.EmailFrom = value, () => _form.EmailFrom);
                AddFieldHelp(body, 1, "Sähköpostissa näkyvä lähettäjän nimi. Esim. Vauhtivuoren Hiihtokoulu");
            });

            AddField(builder, 3, "Kysyttyjen tuntien bonus", ColumnSize.Is10, true, body =>
            {
                AddCheck(body, 0, _form.EnableRequestBonus, value => _form.EnableRequestBonus = value, () => _form.EnableRequestBonus);
                AddFieldHelp(body, 1, "Jos päällä, kysytyistä / itse myydyistä tunneista voi määrittää bonuksen palkkatasoon.");
            });

            AddField(builder, 4, "Opetuskielet", ColumnSize.Is10, true, body =>
            {
                AddCheck(body, 0, _form.EnableLanguageSelection, value => _form.EnableLanguageSelection = value, () => _form.EnableLanguageSelection, "Kielivalinnat päällä");
                AddCheck(body, 1, _form.EnableLanguageBonus, value => _form.EnableLanguageBonus = value, () => _form.EnableLanguageBonus, "Kielibonus käytössä");
            });

            AddField(builder, 5, "Vuorotoiveet aktiivisena", ColumnSize.Is10, true, body =>
            {
                AddCheck(body, 0, _form.EnableShiftWishes, value => _form.EnableShiftWishes = value, () => _form.EnableShiftWishes);
                AddFieldHelp(body, 1, "Jos päällä, \"Vuorotoiveet\" -linkki näkyy etusivulla ja vuorotoiveita pääsee syöttämään.");
            });

            AddField(builder, 6, "Vuorojen muokkaus sallittu opettajille", ColumnSize.Is10, true, body =>
            {
                AddCheck(body, 0, _form.InstructorsCanEditShifts, value => _form.InstructorsCanEditShifts = value, () => _form.InstructorsCanEditShifts);
                AddFieldHelp(body, 1, "Jos päällä, opettajat saavat lisätä, poistaa ja muokata omia vuorojaan.");
            });

            // Group values can be edited only while grouping is enabled. The memo's disabled flag
            // is the negated checkbox value, checked again on each render.
            AddField(builder, 7, "Opettajien ryhmittely", ColumnSize.Is4, false, body =>
            {
                AddCheck(body, 0, _form.InstructorGroupingEnabled, value => _form.InstructorGroupingEnabled = value, () => _form.InstructorGroupingEnabled, "Käytössä");
                AddLabel(body, 1, "Vaihtoehdot");
                // The memo shows five rows and stretches to full width within its narrow column.
                AddMemoEdit(body, 2, _form.InstructorGroupValues, value => _form.InstructorGroupValues = value, () => _form.InstructorGroupValues, 5, !_form.InstructorGroupingEnabled, Width.Is100);
            });

            AddField(builder, 8, "Kauden pituus kuukausina", ColumnSize.Is10, true, body =>
            {
                // The generic type of NumericEdit is inferred from the type of SeasonLength, so
                // the same helper serves any numeric model property.
                AddNumericEdit(body, 0, _form.SeasonLength, value => _form.SeasonLength = value, () => _form.SeasonLength);
                AddFieldHelp(body, 1, "Kalentereissa käytettävä kauden pituus kuukausina. Käytetään vuorojen suunnittelussa ja jaossa. Hyvä arvo on 6-7 (marraskuu-huhtikuu).");
            });

            AddDivider(builder, 9);

            AddField(builder, 10, "Lajit", ColumnSize.Is10, true, body =>
            {
                AddCheck(body, 0, _form.EnableSki, value => _form.EnableSki = value, () => _form.EnableSki, "Suksi");
                AddCheck(body, 1, _form.EnableSnowboard, value => _form.EnableSnowboard = value, () => _form.EnableSnowboard, "Lauta");
                AddCheck(body, 2, _form.EnableTelemark, value => _form.EnableTelemark = value, () => _form.EnableTelemark, "Telemark");
                AddCheck(body, 3, _form.EnableSkiFS, value => _form.EnableSkiFS = value, () => _form.EnableSkiFS, "Suksi-FS");
                AddCheck(body, 4, _form.EnableSnowboardFS, value => _form.EnableSnowboardFS = value, () => _form.EnableSnowboardFS, "Lauta-FS");
                AddCheck(body, 5, _form.EnableApplied, value => _form.EnableApplied = value, () => _form.EnableApplied, "Soveltava");
                AddCheck(body, 6, _form.EnableClassicXC, value => _form.EnableClassicXC = value, () => _form.EnableClassicXC, "Maastohiihto P");
                AddCheck(body, 7, _form.EnableSkateXC, value => _form.EnableSkateXC = value, () => _form.EnableSkateXC, "Maastohiihto V");
                AddCheck(body, 8, _form.EnableFatbike, value => _form.EnableFatbike = value, () => _form.EnableFatbike, "Fatbike");
                AddCheck(body, 9, _form.EnableBikepark, value => _form.EnableBikepark = value, () => _form.EnableBikepark, "Bikepark");
                AddCheck(body, 10, _form.EnableBikeparkFR, value => _form.EnableBikeparkFR = value, () => _form.EnableBikeparkFR, "Bikepark Freeride");
            });

            AddDivider(builder, 11);

            // Works the same way as the grouping field above: the values memo has ten rows and is
            // disabled while PaymentMethodsEnabled is false.
            AddField(builder, 12, "Maksutavat", ColumnSize.Is4, false, body =>
            {
                AddCheck(body, 0, _form.PaymentMethodsEnabled, value => _form.PaymentMethodsEnabled = value, () => _form.PaymentMethodsEnabled, "Käytössä");
                AddLabel(body, 1, "Vaihtoehdot");
                AddMemoEdit(body, 2, _form.PaymentMethodsValues, value => _form.PaymentMethodsValues = value, () => _form.PaymentMethodsValues, 10, !_form.PaymentMethodsEnabled, Width.Is100);
            });

            AddField(builder, 13, "Kuitin tervehdys / punchline", ColumnSize.Is4, false, body =>
            {
                AddTextEdit(body, 0, _form.ReceiptGreeting, value => _form.ReceiptGreeting = value, () => _form.ReceiptGreeting, false, Width.Is100);
            });

            AddDivider(builder, 14);

            AddField(builder, 15, "Kuvauslupa", ColumnSize.Is10, false, body =>
            {
                AddCheck(body, 0, _form.UsePhotoPermission, value => _form.UsePhotoPermission = value, () => _form.UsePhotoPermission, "Käytössä");
                // Whether the text is disabled comes from PhotoPermissionTextDisabled on the model
                // itself, not from the checkbox value passed in here.
                AddMemoEdit(body, 1, _form.PhotoPermissionText, value => _form.PhotoPermissionText = value, () => _form.PhotoPermissionText, 4, _form.PhotoPermissionTextDisabled);
            });

            AddDivider(builder, 16);

            AddField(builder, 17, "Seuraominaisuudet", ColumnSize.Is10, false, body =>
            {
                AddCheck(body, 0, _form.ClubFeatureEnabled, value => _form.ClubFeatureEnabled = value, () => _form.ClubFeatureEnabled, "Käytössä");
            });

            AddField(builder, 18, "Kurssilaskutus", ColumnSize.Is10, false, body =>
            {
                AddCheck(body, 0, _form.CourseInvoicingEnabled, value => _form.CourseInvoicingEnabled = value, () => _form.CourseInvoicingEnabled, "Käytössä");
            });

            AddField(builder, 19, "Huom!", ColumnSize.Is10, false, body =>
            {
                AddFieldHelp(body, 0, "Kaikki tässä olevat yhteistiedot ja tilinumerot päätyvät kurssilaskujen tiedoiksi laskulle. Olethan tarkka niiden täyttämisessä!");
            });

            AddField(builder, 20, "Osoite", ColumnSize.Is10, false, body =>
                AddTextEdit(body, 0, _form.StreetAddress, value => _form.StreetAddress = value, () => _form.StreetAddress));

            AddField(builder, 21, "Postinumero", ColumnSize.Is10, false, body =>
                AddTextEdit(body, 0, _form.PostalCode, value => _form.PostalCode = value, () => _form.PostalCode));

            AddField(builder, 22, "Postitoimipaikka", ColumnSize.Is10, false, body =>
                AddTextEdit(body, 0, _form.City, value => _form.City = value, () => _form.City));

            AddField(builder, 23, "WWW-osoite", ColumnSize.Is10, false, body =>
                AddTextEdit(body, 0, _form.WebSite, value => _form.WebSite = value, () => _form.WebSite));

            AddField(builder, 24, "Y-tunnus", ColumnSize.Is10, false, body =>
                AddTextEdit(body, 0, _form.VatCode, value => _form.VatCode = value, () => _form.VatCode));

            AddField(builder, 25, "Puhelin", ColumnSize.Is10, false, body =>
                AddTextEdit(body, 0, _form.Phone, value => _form.Phone = value, () => _form.Phone));

            AddField(builder, 26, "Tilinumero IBAN", ColumnSize.Is10, false, body =>
                AddTextEdit(body, 0, _form.AccountNumberIBAN, value => _form.AccountNumberIBAN = value, () => _form.AccountNumberIBAN));

            AddField(builder, 27, "Tilinumero BIC", ColumnSize.Is10, false, body =>
                AddTextEdit(body, 0, _form.AccountNumberBIC, value => _form.AccountNumberBIC = value, () => _form.AccountNumberBIC));

            AddField(builder, 28, "Maksuaika (oletus)", ColumnSize.Is10, false, body =>
            {
                // The width-125 class narrows the number input. It is used only for the invoice
                // and hour fields.
                AddNumericEdit(body, 0, _form.PaymentTermDays, value => _form.PaymentTermDays = value, () => _form.PaymentTermDays, "width-125");
                AddFieldHelp(body, 1, "Laskun maksuaika päivissä. Laskun päivämäärä (luontipäivä) + maksuaika = eräpäivä.");
            });

            AddField(builder, 29, "Viitenumero alku", ColumnSize.Is10, false, body =>
            {
                AddNumericEdit(body, 0, _form.ReferenceNumberBase, value => _form.ReferenceNumberBase = value, () => _form.ReferenceNumberBase, "width-125");
                AddFieldHelp(body, 1, "Esim. Viitenumeron alku = 2023, laskun numero = 636 => Viitenumero = 2022006367 (alku + laskunumero etunollilla + tarkistenumero)");
            });

            AddField(builder, 30, "Laskunumeron pohja", ColumnSize.Is10, false, body =>
            {
                AddNumericEdit(body, 0, _form.InvoiceNumberBase, value => _form.InvoiceNumberBase = value, () => _form.InvoiceNumberBase, "width-125");
                AddFieldHelp(body, 1, "Laskunumeron pohja. Esim. 200000 + laskunumero = 200636");
            });

            // The picker sends the file straight to ImageChangedAsync instead of going through the
            // form submit. The model that the upload returns replaces _form, so unsaved edits in
            // other fields survive only if that model carries them.
            AddField(builder, 31, "Logo", ColumnSize.Is10, false, body =>
            {
                body.OpenComponent<FileEdit>(0);
                // Filter is passed to the file input as an accept hint for PNG images.
                body.AddAttribute(1, "Filter", "image/png");
                body.AddAttribute(2, "Changed", EventCallback.Factory.Create<FileChangedEventArgs>(this, ImageChangedAsync));
                body.CloseComponent();

                // The preview is drawn only when logo data exists. Its sequence numbers 3 to 6
                // stay fixed whether or not it is drawn, so the renderer can match the help text
                // at 7 in both cases.
                if (!string.IsNullOrEmpty(_form.InvoiceLogoBase64))
                {
                    body.OpenComponent<Image>(3);
                    body.AddAttribute(4, "Source", ImageFromBase64String(_form.InvoiceLogoBase64));
                    body.AddAttribute(5, "Fluid", true);
                    body.AddAttribute(6, "Style", "width:150px");
                    body.CloseComponent();
                }

                AddFieldHelp(body, 7, "HUOM! Tallenna muut muutetut asetukset ennen kuvan päivittämistä! Kuvan päivittäminen ei tallenna muuttuneita asetuksia!");
            });

            AddDivider(builder, 32);

            // Uses the overload that takes several bodies: three Is3 columns at body sequences 0,
            // 1 and 2, one for each course grouping. Each column's name and values are disabled
            // through that grouping's Disabled property on the model.
            AddField(builder, 33, "Kurssien ryhmittely", field =>
            {
                AddFieldBody(field, 0, ColumnSize.Is3, false, body =>
                {
                    AddLabel(body, 0, "Ryhmittely 1");
                    AddCheck(body, 1, _form.CourseGroup1Enabled, value => _form.CourseGroup1Enabled = value, () => _form.CourseGroup1Enabled, "Käytössä");
                    AddLabel(body, 2, "Nimi");
                    AddTextEdit(body, 3, _form.CourseGroup1Name, value => _form.CourseGroup1Name = value, () => _form.CourseGroup1Name, _form.CourseGroup1Disabled, Width.Is100);
                    AddLabel(body, 4, "Vaihtoehdot");
                    AddMemoEdit(body, 5, _form.CourseGroup1Values, value => _form.CourseGroup1Values = value, () => _form.CourseGroup1Values, 10, _form.CourseGroup1Disabled, Width.Is100);
                });

                AddFieldBody(field, 1, ColumnSize.Is3, false, body =>
                {
                    AddLabel(body, 0, "Ryhmittely 2");
                    AddCheck(body, 1, _form.CourseGroup2Enabled, value => _form.CourseGroup2Enabled = value, () => _form.CourseGroup2Enabled, "Käytössä");
                    AddLabel(body, 2, "Nimi");
                    AddTextEdit(body, 3, _form.CourseGroup2Name, value => _form.CourseGroup2Name = value, () => _form.CourseGroup2Name, _form.CourseGroup2Disabled, Width.Is100);
                    AddLabel(body, 4, "Vaihtoehdot");
                    AddMemoEdit(body, 5, _form.CourseGroup2Values, value => _form.CourseGroup2Values = value, () => _form.CourseGroup2Values, 10, _form.CourseGroup2Disabled, Width.Is100);
                });

                AddFieldBody(field, 2, ColumnSize.Is3, false, body =>
                {
                    AddLabel(body, 0, "Ryhmittely 3");
                    AddCheck(body, 1, _form.CourseGroup3Enabled, value => _form.CourseGroup3Enabled = value, () => _form.CourseGroup3Enabled, "Käytössä");
                    AddLabel(body, 2, "Nimi");
                    AddTextEdit(body, 3, _form.CourseGroup3Name, value => _form.CourseGroup3Name = value, () => _form.CourseGroup3Name, _form.CourseGroup3Disabled, Width.Is100);
                    AddLabel(body, 4, "Vaihtoehdot");
                    AddMemoEdit(body, 5, _form.CourseGroup3Values, value => _form.CourseGroup3Values = value, () => _form.CourseGroup3Values, 10, _form.CourseGroup3Disabled, Width.Is100);
                });
            });

            AddField(builder, 34, "Aikuiset / lapset ryhmittely", ColumnSize.Is10, false, body =>
            {
                AddCheck(body, 0, _form.GroupByAdultAndChildren, value => _form.GroupByAdultAndChildren = value, () => _form.GroupByAdultAndChildren, "Kyllä");
            });

            AddDivider(builder, 35);

            AddField(builder, 36, "Haamuopettajat (tyhjän myynti)", ColumnSize.Is10, false, body =>
            {
                AddCheck(body, 0, _form.GhostsEnabled, value => _form.GhostsEnabled = value, () => _form.GhostsEnabled, "Käytössä");
            });

            AddDivider(builder, 37);

            AddField(builder, 38, "Nollatuntikorvaus", ColumnSize.Is10, false, body =>
            {
                AddCheck(body, 0, _form.FreeTimeCompensationEnabled, value => _form.FreeTimeCompensationEnabled = value, () => _form.FreeTimeCompensationEnabled, "Käytössä");
            });

            // The three hour and rate fields exist only while compensation is enabled. Checking
            // the box sets the property, and the re-render that follows adds them. They keep fixed
            // sequences 39 to 41 so the diff stays stable when they appear or disappear.
            if (_form.FreeTimeCompensationEnabled)
            {
                AddField(builder, 39, "Vuoron alku", ColumnSize.Is10, false, body =>
                {
                    AddNumericEdit(body, 0, _form.FreeTimeCompensationStart, value => _form.FreeTimeCompensationStart = value, () => _form.FreeTimeCompensationStart, "width-125");
                    AddFieldHelp(body, 1, "Tunti, esim. 10");
                });

                AddField(builder, 40, "Vuoron loppu", ColumnSize.Is10, false, body =>
                {
                    AddNumericEdit(body, 0, _form.FreeTimeCompensationEnd, value => _form.FreeTimeCompensationEnd = value, () => _form.FreeTimeCompensationEnd, "width-125");
                    AddFieldHelp(body, 1, "Tunti, esim. 15");
                });

                AddField(builder, 41, "Korvauksen määrä per tyhjä tunti", ColumnSize.Is10, false, body =>
                {
                    AddNumericEdit(body, 0, _form.FreeTimeCompensationPerHour, value => _form.FreeTimeCompensationPerHour = value, () => _form.FreeTimeCompensationPerHour, "width-125");
                });
            }

            // The submit button is built directly on the form builder after the fields, at
            // sequences above every field number.
            builder.OpenComponent<Button>(42);
            builder.AddAttribute(43, "Type", ButtonType.Submit);
            builder.AddAttribute(44, "Color", Color.Primary);
            builder.AddAttribute(45, "Loading", _loading);
            builder.AddAttribute(46, "Disabled", _loading);
            // Both Loading and Disabled follow _loading, so the button shows a spinner and can't
            // be clicked during a save or upload.
            builder.AddAttribute(47, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Tallenna")));
            builder.CloseComponent();
        }

        /// <summary>
        /// Convenience form for a field with one body: it wraps the body as the only FieldBody, at
        /// sequence 0 inside the field.
        /// </summary>
        private void AddField(RenderTreeBuilder builder, int sequence, string label, IFluentColumn bodySize, bool autoMargin, RenderFragment body)
        {
            AddField(builder, sequence, label, field => AddFieldBody(field, 0, bodySize, autoMargin, body));
        }

        /// <summary>
        /// Emits a horizontal Field with a fixed Is2 label column followed by the supplied body
        /// content. The region makes the inner numbers 0 to 3 local, so any number of fields can
        /// reuse them without clashing in the diff.
        /// </summary>
        private void AddField(RenderTreeBuilder builder, int sequence, string label, RenderFragment bodies)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<Field>(0);
            builder.AddAttribute(1, "Horizontal", true);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(field =>
            {
                field.OpenComponent<FieldLabel>(0);
                field.AddAttribute(1, "ColumnSize", ColumnSize.Is2);
                field.AddAttribute(2, "ChildContent", (RenderFragment)(content => content.AddContent(0, label)));
                field.CloseComponent();
                // Adds the bodies fragment as content, so it runs while the Field's child content
                // renders and can emit one or more FieldBody columns.
                field.AddContent(3, bodies);
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Emits one FieldBody column of the given size holding the control fragment. Sequence 2 is
        /// left unused when there is no auto margin, which is allowed because numbers only need to
        /// rise in source order.
        /// </summary>
        private void AddFieldBody(RenderTreeBuilder builder, int sequence, IFluentColumn size, bool autoMargin, RenderFragment body)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<FieldBody>(0);
            builder.AddAttribute(1, "ColumnSize", size);
            if (autoMargin)
                builder.AddAttribute(2, "Margin", Margin.IsAuto);
            builder.AddAttribute(3, "ChildContent", body);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Emits a plain FieldLabel inside a body, used as a caption above a control rather than as
        /// the field's label column.
        /// </summary>
        private void AddLabel(RenderTreeBuilder builder, int sequence, string text)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<FieldLabel>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Emits the small help text under a control. The region lets it sit next to other helpers
        /// that reuse 0 and 1 inside the same body.
        /// </summary>
        private void AddFieldHelp(RenderTreeBuilder builder, int sequence, string text)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<FieldHelp>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Unlike the other helpers it opens no region and uses the caller's sequence directly,
        /// since it emits a single component with no attributes.
        /// </summary>
        private void AddDivider(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenComponent<Divider>(sequence);
            builder.CloseComponent();
        }

        /// <summary>
        /// Passes the value, change callback and expression trio that two-way binding would
        /// produce. The expression points the TextEdit at the model property, so it can take part
        /// in the form's validation. Width is set only when given, otherwise the component's
        /// default applies.
        /// </summary>
        private void AddTextEdit(RenderTreeBuilder builder, int sequence, string text, Action<string> setText, Expression<Func<string>> textExpression, bool disabled = false, IFluentSizing width = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<TextEdit>(0);
            builder.AddAttribute(1, "Disabled", disabled);
            if (width != null)
                builder.AddAttribute(2, "Width", width);
            builder.AddAttribute(3, "Text", text);
            // The callback is bound to this component, so the page re-renders after each text
            // change and the disabled flags and conditional fields follow the new value.
            builder.AddAttribute(4, "TextChanged", EventCallback.Factory.Create<string>(this, setText));
            builder.AddAttribute(5, "TextExpression", textExpression);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Works like AddTextEdit but renders a multi-line MemoEdit with the given row count. Here
        /// disabled is required rather than optional.
        /// </summary>
        private void AddMemoEdit(RenderTreeBuilder builder, int sequence, string text, Action<string> setText, Expression<Func<string>> textExpression, int rows, bool disabled, IFluentSizing width = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MemoEdit>(0);
            builder.AddAttribute(1, "Disabled", disabled);
            builder.AddAttribute(2, "Rows", rows);
            if (width != null)
                builder.AddAttribute(3, "Width", width);
            builder.AddAttribute(4, "Text", text);
            builder.AddAttribute(5, "TextChanged", EventCallback.Factory.Create<string>(this, setText));
            builder.AddAttribute(6, "TextExpression", textExpression);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Binds a bool Check the same way as the text helpers. Its label text is added as child
        /// content only when it is given, so checkboxes that sit beside a field label stay bare.
        /// </summary>
        private void AddCheck(RenderTreeBuilder builder, int sequence, bool value, Action<bool> setValue, Expression<Func<bool>> valueExpression, string text = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<Check<bool>>(0);
            builder.AddAttribute(1, "Checked", value);
            builder.AddAttribute(2, "CheckedChanged", EventCallback.Factory.Create<bool>(this, setValue));
            builder.AddAttribute(3, "CheckedExpression", valueExpression);
            if (text != null)
                builder.AddAttribute(4, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Generic over the property's own type, so the bound NumericEdit&lt;TValue&gt; keeps that
        /// type end to end with no conversion. A CSS class is added only when one is given.
        /// </summary>
        private void AddNumericEdit<TValue>(RenderTreeBuilder builder, int sequence, TValue value, Action<TValue> setValue, Expression<Func<TValue>> valueExpression, string cssClass = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<NumericEdit<TValue>>(0);
            if (cssClass != null)
                builder.AddAttribute(1, "Class", cssClass);
            builder.AddAttribute(2, "Value", value);
            builder.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create<TValue>(this, setValue));
            builder.AddAttribute(4, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseRegion();
        }
    }
}
