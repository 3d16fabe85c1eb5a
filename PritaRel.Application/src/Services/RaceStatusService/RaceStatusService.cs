/*
 * Builds one status row per discipline of the active race. It combines the local disciplines,
 * status records from the remote data service and the photo-finish file list. GetRaceStatusAsync
 * joins remote status to disciplines by Guid, sorts the pairs and maps each pair to a
 * RaceStatusDto. GetFormattedDisciplineDescription supplies each row's description. A race without
 * an external database id yields no rows.
 */
using System.Linq;
using System.Threading.Tasks;
using PritaRel.Application.Services.RaceStatusService.Models;
using PritaRel.Application.WebServices;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Interfaces;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.ActiveRaceService;
using PritaRel.Application.Services.PhotoFinishService;
using Microsoft.EntityFrameworkCore;
using MoreLinq;
using System.Collections.Generic;
using System.Text;
using PritaRel.Application.WebServices.Models;
using PritaRel.Application.Services.PhotoFinishService.Models;

namespace PritaRel.Application.Services.RaceStatusService
{
    internal class RaceStatusService : IRaceStatusService, IApplicationService
    {
        private readonly IRemoteDataService _remoteDataService;
        private readonly IActiveRaceService _activeRaceService;
        private readonly IPhotoFinishService _photoFinishService;

        public RaceStatusService(IRemoteDataService remoteDataService, IActiveRaceService activeRaceService, IPhotoFinishService photoFinishService)
        {
            _remoteDataService = remoteDataService;
            _activeRaceService = activeRaceService;
            _photoFinishService = photoFinishService;
        }

        public async Task<IEnumerable<RaceStatusDto>> GetRaceStatusAsync()
        {
            // The discipline, category and phase classes are loaded eagerly because the sorting,
            // IsRun and the description formatting below all dereference them.
            var race = await _activeRaceService.GetActiveRaceAsync(x => x
                .Include(i => i.Disciplines)
                .ThenInclude(i => i.DisciplineClass)
                .Include(i => i.Disciplines)
                .ThenInclude(i => i.CategoryClass)
                .Include(i => i.Disciplines)
                .ThenInclude(i => i.PhaseClass)
            );

            if (race.ExternalDatabaseId.HasValue)
            {
                // The photo-finish list is fetched once, then searched for each discipline.
                var photoFinishFiles = _photoFinishService.GetPhotoFinish();

                // RightJoin keeps every local discipline. A discipline with no remote status of
                // the same Guid is paired with a null RaceStatus, and remote statuses with no
                // matching discipline are dropped.
                var mergedDisciplines = (await _remoteDataService.GetRaceStatusAsync(race.ExternalDatabaseId.Value))
                    .RightJoin(race.Disciplines, rs => rs.Guid, d => d.Guid,
                        discipline => new { RaceStatus = (RaceStatus)null, Discipline = discipline },
                        (raceStatus, discipline) => new { RaceStatus = raceStatus, Discipline = discipline })
                    .OrderBy(x => x.Discipline.Start)
                    .ThenBy(x => x.Discipline.DisciplineClass.Sort)
                    .ThenBy(x => x.Discipline.CategoryClassId)
                    .ThenBy(x => x.Discipline.PhaseOrder);
                    
                return mergedDisciplines
                    .Select(x =>
                    {
                        // Only disciplines with a camera look for a file, and the first file with
                        // the same CameraId is used.
                        var photoFinish = x.Discipline.CameraId.HasValue ? photoFinishFiles.FirstOrDefault(p => p.CameraId == x.Discipline.CameraId) : null;

                        // A discipline without a remote status gets a null LastSendTime, and both
                        // received flags are false.
                        return new RaceStatusDto
                        {
                            DisciplineId = x.Discipline.Id,
                            IsRun = x.Discipline.DisciplineClass.IsRun(),
                            Day = x.Discipline.Day,
                            Start = x.Discipline.Start,
                            LastSendTime = x.RaceStatus?.LastSendTime,
                            ResultsReceived = x.RaceStatus?.ResultsReceived ?? false,
                            PhotoFinishReceived = x.RaceStatus?.PhotoFinishReceived ?? false,
                            DisciplineDescription = GetFormattedDisciplineDescription(x.Discipline),
                            CameraId = x.Discipline.CameraId,
                            PhotoFinishExists = photoFinish != null,
                            PhotoFinishCreatedTime = photoFinish?.LastWriteTime
                        };
                    })
                    .ToArray();
            }
            else
            {
                return Enumerable.Empty<RaceStatusDto>();
            }
        }

        /// <summary>
        /// Class and category descriptions are always joined with ", ". The phase description and
        /// the phase order are added only when they are non-empty. For example, "100 m", "Men", an
        /// empty phase and order "2" give "100 m, Men, 2".
        /// </summary>
        private string GetFormattedDisciplineDescription(Discipline discipline)
        {
            var description = new StringBuilder(discipline.DisciplineClass.Description + ", " +
                                                discipline.CategoryClass.Description);

            if (!string.IsNullOrEmpty(discipline.PhaseClass.Description))
            {
                description.AppendFormat(", {0}", discipline.PhaseClass.Description);
            }

            if (!string.IsNullOrEmpty(discipline.PhaseOrder))
            {
                description.AppendFormat(", {0}", discipline.PhaseOrder);
            }

            return description.ToString();
        }
    }
}
