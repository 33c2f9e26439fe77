using FluentValidation;

namespace BelriDex.Client.Pages.Event.Components;

/// <summary>
/// Rules of the lesson booking form that EventModal shows next to the customer fields, the
/// payment method and the participant list.
/// </summary>
public class EditEventFormValidator : AbstractValidator<EditEventForm>
{
    public EditEventFormValidator()
    {
        RuleFor(x => x.CustomerName).NotEmpty().WithMessage("Asiakkaan nimi on pakollinen tieto");
        // Email is optional, but when given it must look like one.
        RuleFor(x => x.CustomerEmail)
            .EmailAddress().When(x => !string.IsNullOrEmpty(x.CustomerEmail))
            .WithMessage("Sähköpostiosoite ei ole kelvollinen");
        RuleFor(x => x.Price).GreaterThanOrEqualTo(0).WithMessage("Hinta ei voi olla negatiivinen");

        // The participant rules count only participants not marked Deleted.
        RuleFor(x => x.Participants)
            .Must((form, _) => form.ActiveParticipantCount > 0)
            .WithMessage("Lisää vähintään yksi oppilas");
        RuleFor(x => x.Participants)
            .Must((form, _) => form.LessonPricing is null || form.LessonPricing.MaxPax <= 0 || form.ActiveParticipantCount <= form.LessonPricing.MaxPax)
            .WithMessage(form => $"Opetusmuotoon mahtuu enintään {form.LessonPricing!.MaxPax} oppilasta");
        RuleFor(x => x.Participants)
            .Must((form, _) => form.LessonPricing is null || form.ActiveParticipantCount == 0 || form.ActiveParticipantCount >= form.LessonPricing.MinPax)
            .WithMessage(form => $"Opetusmuoto vaatii vähintään {form.LessonPricing!.MinPax} oppilasta");
        RuleFor(x => x.Participants)
            .Must(participants => participants.Where(p => !p.Deleted).All(p => !string.IsNullOrWhiteSpace(p.Name)))
            .WithMessage("Jokaisella oppilaalla on oltava nimi");
        RuleFor(x => x.Participants)
            .Must(participants => participants.Where(p => !p.Deleted && !p.Adult).All(p => p.Age is null || (p.Age > 0 && p.Age < 100)))
            .WithMessage("Lapsen iän on oltava 1–99 vuotta");
    }
}
