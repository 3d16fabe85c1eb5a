namespace PritaRel.Application.Services.ResultService
{
    using PritaRel.Application.Services.ResultService.Models;
    using PritaRel.Domain.Interfaces;
    using PritaRel.Domain.Models;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// Application service for reading, updating and ordering results.
    /// </summary>
    public interface IResultService: IApplicationService
    {
        /// <summary>
        /// Vrati detail vysledku podle ID.
        /// </summary>
        Task<ResultDto> GetResultAsync(int resultId);

        /// <summary>
        /// Vrati vysledky discipliny. pokud neni poskytnuto ID discipliny, pak budou vraceny vsechny vysledky
        /// </summary>
        Task<IEnumerable<ResultDto>> GetResultsFromDisciplinesAsync(int[] disciplineIds, ResultFilter resultFilter = null);

        /// <summary>
        /// Vrati detail vysledku pro danou registraci.
        /// </summary>
        Task<ResultDto> GetResultByRegistrationIdAsync(int registrationId);

        /// <summary>
        /// Hodnotim zda vysledky ziskane z listu obsahuji vice vysledku se stejnym poradim (urcitym na zaklade vykonu)
        /// Pokud ano, pak se snazim urcit platne poradi na zaklade nalepek
        /// </summary>
        IEnumerable<ResultDto> DetermineOrderHelpEquality(IEnumerable<ResultDto> results);

        /// <summary>
        /// Zakladni aktualizace vysledku, zajistuje prepocitani kategorii. NEZABYVA se poradim vysledku. To se dela v disciplinove sluzbe.
        /// </summary>
        Task UpdateResultsAsync(IEnumerable<ResultDto> results);

        /// <summary>
        /// Stores reaction times separately from the general result update.
        /// </summary>
        Task UpdateReactionTimesAsync(IEnumerable<ReactionTimeDto> reactionTimes);

        /// <summary>
        /// Zajisti prirazeni poradi ziskanych na zaklade povelu rozhodciho. Priradi linkovym discplinam i celkove poradi (zavodnici, ktery nesplnis limit nebudou hodnoceni v kategorii)
        /// </summary>
        Task<int[]> AssignOrderWithScoreAsync(IEnumerable<int> disciplineIds, bool includeTrials);

        /// <summary>
        /// Assigns the order used for advancing from the discipline into its next round.
        /// </summary>
        Task AssignOrderAdvanceAsync(int disciplineId);

        /// <summary>
        /// Reads back the advance order assigned by AssignOrderAdvanceAsync.
        /// </summary>
        Task<IEnumerable<OrderAdvanceOutput>> GetOrderAdvanceAsync(int disciplineId);

        /// <summary>
        /// Links a participant to an existing athlete record.
        /// </summary>
        Task PairParticipantWithAthleteAsync(int participantId, int athleteId);
    }
}
