/*
 * Puts DataAnnotations Required checks on the inherited template fields through pass-through
 * properties.
 */
using System.ComponentModel.DataAnnotations;
using BelriDex.Shared.Models.Settings;

namespace BelriDex.Client.Pages.Setting.Components;

public class EmailTemplateForm: EmailTemplateModel
{
    /// <summary>
    /// Each wrapper reads and writes the base property itself, so both names share one value.
    /// </summary>
    [Required(ErrorMessage = "Nimi on pakollinen tieto")]
    public string NameWrap { get => Name; set => Name = value; }

    [Required(ErrorMessage = "Otsikko on pakollinen tieto")]
    public string SubjectWrap { get => Subject; set => Subject = value; }

    [Required(ErrorMessage = "Sisältö on pakollinen tieto")]
    public string BodyWrap { get => Body; set => Body = value; }
}
