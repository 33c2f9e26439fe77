/*
 * Flat event record implementing IEventModel, carrying discipline, start, event type, price, pay,
 * instructor, language and participant count; it has no logic of its own.
 */
using System;
using BelriDex.Shared.Enums;

namespace BelriDex.Shared.Models.Report;

    public class ReportingEventModel: IEventModel
    {
        public int Id { get; set; }
        public DisciplineType Discipline { get; set; }
        public DateTime Start { get; set; }
        public EventType Type { get; set; }
        public decimal Price { get; set; }
        public decimal Pay { get; set; }
        public int InstructorId { get; set; }
        public LanguageType Language { get; set; }
        public int ParticipantCount { get; set; }
    }
