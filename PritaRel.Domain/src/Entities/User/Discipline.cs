/*
 * Describes one discipline held in a race as settable properties. It ties catalogue entries
 * (category, discipline class, phase) to the race by id, each id paired with its navigation.
 * Combined events form a self-referencing tree: a member sets MasterDisciplineId, and the master
 * lists its members in ChildDisciplines. Registrations hang below it, each one carrying its own
 * result.
 */
using PritaRel.Domain.Interfaces.Database;
using System;
using System.Collections.Generic;

namespace PritaRel.Domain.Entities.User
{
    /// <summary>
    /// Discipline held in a race: a discipline class for a category in a phase. Members of
    /// combined events point to their master discipline.
    /// </summary>
    public class Discipline : IEntity
    {
        public int Id { get; set; }
        public Guid Guid { get; set; }
        public int RaceId { get; set; }
        public Race Race { get; set; }
        public int CategoryClassId { get; set; }
        public CategoryClass CategoryClass { get; set; }
        public int DisciplineClassId { get; set; }
        public DisciplineClass DisciplineClass { get; set; }
        public int PhaseClassId { get; set; }
        public PhaseClass PhaseClass { get; set; }
        public string PhaseOrder { get; set; }
        public int Day { get; set; }
        public DateTime Start { get; set; }
        public int? CameraId { get; set; }
        public decimal? Wind { get; set; }
        public bool? Handicap { get; set; }
        public string Note { get; set; }
        public string NoteResult { get; set; }
        public bool IsOfficialRegistrations { get; set; }
        public bool IsOfficialResults { get; set; }
        public bool RegistrationsPrintTag { get; set; }
        public bool ResultsPrintTag { get; set; }
        /// <summary>
        /// Null for a discipline that is not a member of combined events. The master itself has a
        /// DisciplineClass of type CombinedEvents.
        /// </summary>
        public int? MasterDisciplineId { get; set; }
        public Discipline MasterDiscipline { get; set; }
        public ICollection<Discipline> ChildDisciplines { get; set; }
        /// <summary>
        /// The declaration takes this discipline's Id as its own, so a discipline has at most one.
        /// It may be null.
        /// </summary>
        public PoleVaultDeclaration PoleVaultDeclaration { get; set; }
        /// <summary>
        /// Each registration points back here through its DisciplineId.
        /// </summary>
        public ICollection<Registration> Registrations { get; set; }
    }
}
