/*
 * Transfer shapes for disciplines: a create input, a read model that flattens category, discipline
 * and phase class details next to their ids, a search filter, and an update input. The create
 * input doubles as an output. CreatedDiscipline has an internal setter, so only code in this
 * assembly can fill it.
 */
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Enums;

using System;

namespace PritaRel.Domain.Interfaces.Services.ApplicationServices.DisciplineService.Model
{
    public class CreateDisciplineInput
    {
        public int DisciplineClassId { get; set; }

        public int CategoryClassId { get; set; }

        public int PhaseClassId { get; set; }

        public string PhaseOrder { get; set; }

        public string Note { get; set; }

        public string NoteResult { get; set; }

        /// <summary>
        /// Start time and day number are separate fields; nothing here keeps them consistent.
        /// </summary>
        public DateTime Start { get; set; }

        public int Day { get; set; }

        public decimal? Wind { get; set; }

        public PoleVaultDeclaration PoleVaultDeclaration { get; set; }

        public Guid Guid { get; set; }

        /// <summary>
        /// Nullable, so an unset handicap flag differs from an explicit false.
        /// </summary>
        public bool? Handicap { get; set; }

        /* OUTPUT */

        public Discipline CreatedDiscipline { get; internal set; }
    }

    /// <summary>
    /// Read model grouped by the block markers below into discipline data, category class,
    /// discipline class and phase class.
    /// </summary>
    public class DisciplineDto
    {
        public int Id { get; set; }

        public int RaceId { get; set; }

        public string Note { get; set; }

        public string NoteResult { get; set; }

        public bool? Handicap { get; set; }

        public decimal? Wind { get; set; }

        public DateTime Start { get; set; }

        public int Day { get; set; }

        public string PhaseOrder { get; set; }

        /// <summary>
        /// Nullable, so a discipline can be described with no camera.
        /// </summary>
        public int? CameraId { get; set; }

        public bool RegistrationsPrintTag { get; set; }

        public bool ResultsPrintTag { get; set; }

        public bool IsOfficialRegistrations { get; set; }

        public bool IsOfficialResults { get; set; }
        
        public bool IsCombinedEventMember { get; set; }
        
        /// <summary>
        /// Nothing in this class ties this id to IsCombinedEventMember; whoever fills the DTO must
        /// keep the two consistent.
        /// </summary>
        public int? MasterDisciplineId { get; set; }

        /// <summary>
        /// A plain number copied into the DTO, not computed from any collection here.
        /// </summary>
        public int ParticipantsCount { get; set; }
        
        public int? HurdleHeight { get; set; }
        
        /* CATEGORY CLASS */

        public int CategoryClassId { get; set; }
        
        /// <summary>
        /// Category class texts are copied next to CategoryClassId, so readers need no second
        /// lookup.
        /// </summary>
        public string CategoryClassDescription { get; set; }
        public string CategoryClassShortDescription { get; set; }
        
        
        /* DISCIPLINE CLASS */

        public int DisciplineClassId { get; set; }

        public string DisciplineClassDescription { get; set; }
        public string DisciplineClassShortDescription { get; set; }
        public Sex Sex { get; set; }
        public DisciplineType DisciplineType { get; set; }

        public string Mask { get; set; }

        public int Sort { get; set; }

        public int? TrackLength { get; set; }


        /* PHASE CLASS */

        public int PhaseClassId { get; set; }

        public string PhaseClassDescription { get; set; }
    }

    public class SearchDisciplinesInput
    {
        public string SearchText { get; set; }

        /// <summary>
        /// Each array lists the allowed values for one criterion: days, discipline types,
        /// discipline classes or category classes.
        /// </summary>
        public int[] Days { get; set; }

        public DisciplineType[] DisciplineTypes { get; set; }

        public int[] DisciplineClassIds { get; set; }

        public int[] CategoryClassIds { get; set; }

        /// <summary>
        /// Together with StartTimeMax, gives optional lower and upper bounds on the start time.
        /// </summary>
        public DateTime? StartTimeMin { get; set; }

        public DateTime? StartTimeMax { get; set; }

        /// <summary>
        /// These four flags are the counterparts of the print tags and official flags on
        /// DisciplineDto.
        /// </summary>
        public bool UnprintedRegistrations { get; set; }

        public bool UnprintedResults { get; set; }

        public bool UnofficialRegistrations { get; set; }

        public bool UnofficialResults { get; set; }
    }

    /// <summary>
    /// Unlike the create input, it has no wind, result note, pole vault declaration or Guid, so
    /// those values cannot be changed through it.
    /// </summary>
    public class UpdateDisciplineInput
    {
        public int DisciplineClassId { get; set; }

        public int CategoryClassId { get; set; }

        public int PhaseClassId { get; set; }

        public string PhaseOrder { get; set; }

        public string Note { get; set; }
        
        public DateTime Start { get; set; }

        public int Day { get; set; }

        public bool? Handicap { get; set; }
    }
}
