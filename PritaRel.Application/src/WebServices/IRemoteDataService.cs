namespace PritaRel.Application.WebServices
{
    using PritaRel.Application.WebServices.Models;
    using PritaRel.Domain.Interfaces;
    using PritaRel.Domain.Models;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// Internal client for the remote federation database; every call needs a network connection.
    /// </summary>
    internal interface IRemoteDataService : IApplicationService
    {
        /// <summary>
        /// Vrati seznam atletickych akci pro dany rok.
        /// </summary>
        /// <param name="season">Rok, pro ktery budou zavody ziskany</param>
        Task<IEnumerable<RemoteRace>> GetRacesAsync(int season);

        /// <summary>
        /// Status of a race identified by its remote race id.
        /// </summary>
        Task<IEnumerable<RaceStatus>> GetRaceStatusAsync(int raceId);

        /// <summary>
        /// Vrati seznam prekazek, ktere je mozne pouzit
        /// </summary>
        Task<IEnumerable<RemoteHurdle>> GetHurdlesAsync();

        /// <summary>
        /// Vrati seznam prihlasek libovolneho typu (ziskane z ares zavodu)
        /// </summary>
        Task<IEnumerable<RemoteRegistration>> GetRegistrationsAsync(int raceId);

        /// <summary>
        /// Vrati list prihlasek, ktere nemaji definovany zadny vykon
        /// </summary>
        Task<IEnumerable<RemoteUnlistedRegistration>> GetUnlistedRegistrationsAsync(int raceId);

        /// <summary>
        /// Vrati nahled casoveho programu zavodu
        /// </summary>
        Task<IEnumerable<TimeScheduleOutput>> GetTimeScheduleAsync(int externalRaceId);

        /// <summary>
        /// Vraci seznam klubu
        /// </summary>
        /// <param name="season">Rok, pro ktery budou kluby ziskany</param>
        Task<IEnumerable<RemoteClub>> GetClubsAsync(int season);
  
        /// <summary>
        /// Vraci seznam atletu
        /// </summary>
        /// <param name="season">Rok, pro ktery budou atleti ziskani</param>
        Task<IEnumerable<RemoteAthlete>> GetAthletesAsync(int season);

        /// <summary>
        /// Sends the registrations of the race to the remote database.
        /// </summary>
        Task SendRegistrationsAsync(RaceImport race);  

        /// <summary>
        /// Sends the results; isStatistic marks them as statistic results rather than official
        /// ones.
        /// </summary>
        Task SendResultsAsync(RaceImport race, bool isStatistic);

        /// <summary>
        /// Sends results during the meet for live display.
        /// </summary>
        Task SendLiveResultsAsync(RaceImport race);

        Task<RaceImport> GetStatisticResultsAsync(int raceId);

        /// <summary>
        /// Season bests keyed by athlete EAN; only EANs that have a season best can appear as keys.
        /// </summary>
        Task<IDictionary<long, RegistrationSeasonBest>> GetSeasonBestsAsync(int disciplineClassId, int categoryClassId, IEnumerable<long> eans, int externalRaceId);

        Task<IEnumerable<RegistrationSeasonBestWrap>> GetSeasonBestForDisciplines(int externalDatabaseId, IEnumerable<DisciplineCategoryResourceModel> data);

        Task<IEnumerable<CertifiedDevice>> GetCertifiedDevicesAsync();

        Task<IEnumerable<JudgeDto>> GetJudgesAsync();

        Task SendPhotoFinishAsync(IEnumerable<PhotoFinishFileInput> files);

        /// <summary>
        /// Checks that the remote service can be reached before any calls are made.
        /// </summary>
        Task<bool> IsInternetAsync();

        /// <summary>
        /// Reports whether athletes changed since the last import, so a full athlete download can
        /// be skipped.
        /// </summary>
        Task<bool> CheckAthletesChanged(DateTime lastImport);
    }
}
