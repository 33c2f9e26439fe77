using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;

namespace BelriDex.Client.Shared.Components;

/// <summary>
/// Time-of-day input for an EditForm, bound to an "HH:mm" string. Typed forms such as "9",
/// "930", "9.30" and "9:30" all become "09:30"; anything else is shown as a validation message and
/// leaves the bound value unchanged, so the form's own parsing only ever sees "HH:mm".
/// </summary>
public class TimePicker2 : InputBase<string>
{
    /// <summary>
    /// The value is the start of a time range (it goes into the field's title).
    /// </summary>
    [Parameter]
    public bool IsStart { get; set; }

    /// <summary>
    /// The value is the end of a time range (it goes into the field's title).
    /// </summary>
    [Parameter]
    public bool IsEnd { get; set; }

    private string Title => IsStart && !IsEnd ? "Alkuaika" : IsEnd && !IsStart ? "Loppuaika" : "Aika";

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "input");
        builder.AddMultipleAttributes(1, AdditionalAttributes);
        builder.AddAttribute(2, "type", "time");
        builder.AddAttribute(3, "class", CssClass);
        builder.AddAttribute(4, "title", Title);
        builder.AddAttribute(5, "value", CurrentValueAsString);
        builder.AddAttribute(6, "onchange", EventCallback.Factory.CreateBinder<string?>(this, value => CurrentValueAsString = value, CurrentValueAsString));
        builder.CloseElement();
    }

    protected override string FormatValueAsString(string? value) => value ?? string.Empty;

    protected override bool TryParseValueFromString(string? value, [MaybeNullWhen(false)] out string result, [NotNullWhen(false)] out string? validationErrorMessage)
    {
        if (TryNormalize(value, out var normalized))
        {
            result = normalized;
            validationErrorMessage = null;
            return true;
        }

        result = null;
        validationErrorMessage = "Anna aika muodossa hh:mm, esim. 09:30";
        return false;
    }

    /// <summary>
    /// Hours 0–23 and minutes 0–59, with ':' or '.' between them or, without a separator, the last
    /// two digits as minutes when there are three or four digits.
    /// </summary>
    public static bool TryNormalize(string? value, out string normalized)
    {
        normalized = string.Empty;
        var text = value?.Trim() ?? string.Empty;
        string hourPart;
        string minutePart;

        var separator = text.IndexOfAny(new[] { ':', '.' });
        if (separator >= 0)
        {
            hourPart = text[..separator];
            minutePart = text[(separator + 1)..];
            // "09:30:00" from some browsers: the seconds are dropped.
            var secondSeparator = minutePart.IndexOfAny(new[] { ':', '.' });
            if (secondSeparator >= 0)
            {
                minutePart = minutePart[..secondSeparator];
            }
        }
        else if (text.Length <= 2)
        {
            hourPart = text;
            minutePart = "0";
        }
        else if (text.Length <= 4)
        {
            hourPart = text[..^2];
            minutePart = text[^2..];
        }
        else
        {
            return false;
        }

        if (!int.TryParse(hourPart, NumberStyles.None, CultureInfo.InvariantCulture, out var hours)
            || !int.TryParse(minutePart, NumberStyles.None, CultureInfo.InvariantCulture, out var minutes)
            || hours > 23 || minutes > 59 || minutePart.Length > 2)
        {
            return false;
        }

        normalized = $"{hours:00}:{minutes:00}";
        return true;
    }
}
