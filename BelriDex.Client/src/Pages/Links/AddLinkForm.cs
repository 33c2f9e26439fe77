/*
 * Form model for adding a link, where data annotations require Url and Name and Id has no
 * validation rule.
 */
using System.ComponentModel.DataAnnotations;

namespace BelriDex.Client.Pages.Links;

public class AddLinkForm
{
    [Required(ErrorMessage = "Linkin kohde on pakollinen tieto")]
    public string? Url { get; set; }

    [Required(ErrorMessage = "Nimi on pakollinen tieto")]
    public string? Name { get; set; }
    public int Id { get; set; }
}
