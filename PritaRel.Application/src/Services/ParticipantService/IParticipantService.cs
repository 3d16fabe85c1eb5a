namespace PritaRel.Application.Services.ParticipantService
{
    using PritaRel.Application.Services.ParticipantService.Model;
    using PritaRel.Domain.Interfaces;
    using System.Threading.Tasks;

    /// <summary>
    /// Application service for participants, their registrations and bib numbers.
    /// </summary>
    public interface IParticipantService : IApplicationService
    {
        /// <summary>
        /// Metoda zjisti, zda existuje cislo postupoveho listku
        /// </summary>
        /// <param name="bib">Cislo postupoveho listku</param>
        Task<bool> IsBibExistsAsync(int bib);

        /// <summary>
        /// Upravi zavodnika a jeho registraci do discipliny.
        /// </summary>
        Task UpdateParticipantAsync(int participantId, UpdateParticipantInput updateParticipantInput);

        /// <summary>
        /// Flips the sex of the athlete linked to the participant, so no target value is passed.
        /// </summary>
        Task ChangeParticipantAthleteSexAsync(int participantId);

        /// <summary>
        /// Remove the participant by id Async.
        /// </summary>
        /// <returns>The participant by identifier Async.</returns>
        /// <param name="participantId">Participant identifier.</param>
        Task RemoveParticipantAsync(int participantId);

        /// <summary>
        /// Removes the participant found through one of its registrations.
        /// </summary>
        Task RemoveParticipantByRegistrationIdAsync(int registrationId);

        /// <summary>
        /// Assigns bibs to participants in the order chosen by GenerateBibsOrdering.
        /// </summary>
        Task GenerateBibsAsync(GenerateBibsInput input);
    }

    /// <summary>
    /// Sort orders for bib generation; each value fixes which keys decide the numbering sequence.
    /// </summary>
    public enum GenerateBibsOrdering
    {
        ByTimeTable,        // uspořádá podle cisla discipliny (pro kategorie vezme i hladinu)
        ByGenderClubName,   // nejprve pohlavi, pak klub, pak jmeno, prijmeni
        ByClubGenderName,   // nejprve klub, pak pohlavi, pak jmeno, prijmeni
    }
}
