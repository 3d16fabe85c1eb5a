/*
 * Moves competition data to and from the camera chosen in application settings. The camera source
 * is resolved by the settings' CameraType from an Autofac keyed index, and a missing registration
 * throws DomainException. Export gathers camera-relevant disciplines with their registrations and
 * pairs each registration with one participant. Import reads camera results for one discipline and
 * hands them to the result import service, adding wind only for short tracks.
 */
using Autofac.Features.Indexed;
using PritaRel.Application.Services.ApplicationSettingsService;
using PritaRel.Application.Services.ResultsImportService;
using PritaRel.Application.Services.ResultsImportService.Models;
using PritaRel.Domain.Database.Application;
using PritaRel.Domain.Entities;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Enums;
using PritaRel.Domain.Exceptions;
using PritaRel.Domain.Interfaces;
using PritaRel.Domain.Interfaces.Services.DomainServices;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PritaRel.Application.Services.CameraService
{
    internal class CameraService : ICameraService, IApplicationService
    {
        /// <summary>
        /// Camera sources keyed by CameraType; only the type currently in application settings is
        /// used.
        /// </summary>
        private readonly IIndex<CameraType, ICameraSource> _cameras;
        private readonly IResultImportService _resultImportService;
        private readonly IApplicationSettingsService _applicationSettingsService;
        private readonly IDisciplineDomainService _disciplineDomainService;
        private readonly IUserEntityRepository _userEntityRepository;

        public CameraService(IIndex<CameraType, ICameraSource> cameras, IResultImportService resultImportService, IApplicationSettingsService applicationSettingsService, IDisciplineDomainService disciplineDomainService, IUserEntityRepository userEntityRepository)
        {
            _cameras = cameras;
            _resultImportService = resultImportService;
            _applicationSettingsService = applicationSettingsService;
            _disciplineDomainService = disciplineDomainService;
            _userEntityRepository = userEntityRepository;
        }

        private async Task<ICameraSource> GetCurrentCameraAsync()
        {
            var applicationSetting = await _applicationSettingsService.GetApplicationSettingsAsync();
            if (!_cameras.TryGetValue(applicationSetting.CameraType, out var camera))
                throw new DomainException("Camera source not available!");

            return camera;
        }

        public async Task ExportRegistrationsForCameraAsync()
        {
            var camera = await GetCurrentCameraAsync();
            if (camera != null)
            {
                // Only running, relay, long jump and throws disciplines are exported. Any other
                // discipline type never reaches the camera.
                var disciplines = (await _disciplineDomainService.GetDisciplinesAsync(x => x.DisciplineClass!.DisciplineType == DisciplineType.Run
                                                                                                || x.DisciplineClass.DisciplineType == DisciplineType.Relay
                                                                                                || x.DisciplineClass.DisciplineType == DisciplineType.LongJump
                                                                                                || x.DisciplineClass.DisciplineType == DisciplineType.Throws)).ToArray();

                // Registrations for all exported disciplines are loaded in one query with their
                // participants, then split per discipline below by DisciplineId.
                var registrations = await _userEntityRepository.GetRegistrationsInDisciplinesAsync(disciplines.Select(x => x.Id), x => x
                   .Include(i => i.RegistrationParticipants)
                   .ThenInclude(i => i.Participant));
                // The export sequence is lazy, so per-discipline filtering and pairing run as the
                // camera enumerates it.
                var exports = disciplines.Select(d => new CameraDisciplineExport
                {
                    Discipline = d,
                    Registrations = GetRegistrationsParticipantPairs(d.DisciplineClass!.DisciplineType, registrations.Where(r => r.DisciplineId == d.Id))
                });
                await camera.ExportAsync(exports);
            }
        }

        internal IEnumerable<CameraRegistrationParticipantPair> GetRegistrationsParticipantPairs(DisciplineType disciplineType, IEnumerable<Registration> registrations)
        {
            // Relays pair each registration with the participant of highest Order, so a team with
            // orders 1 to 4 is represented by order 4; other types use GetFirstByOrder. First
            // throws if a relay registration has no participants.
            if (DisciplineClass.IsDisciplineTypeRelay(disciplineType))
                return registrations.Select(x => new CameraRegistrationParticipantPair
                {
                    Registration = x,
                    Participant = x.RegistrationParticipants.OrderByDescending(y => y.Order).First().Participant
                });
            else
                return registrations.Select(x => new CameraRegistrationParticipantPair
                {
                    Registration = x,
                    Participant = x.RegistrationParticipants.GetFirstByOrder().Participant
                });
        }

        public async Task<IEnumerable<ImportDisciplineResultsOutput>> ImportResultsFromCameraAsync(int disciplineId)
        {
            var outputs = new List<ImportDisciplineResultsOutput>();
            var camera = await GetCurrentCameraAsync();
            if (camera != null)
            {
                var discipline = await _disciplineDomainService.GetDisciplineByIdAsync(disciplineId);
                // The camera is asked for just this discipline, but each returned import is
                // processed with its own DisciplineId.
                var imports = await camera.ImportAsync(new[] { discipline });
                foreach (var import in imports)
                {
                    decimal? wind = null;
                    // Wind is forwarded only for tracks of 200 or less: a 100 track passes
                    // import.Wind, a 400 track passes null.
                    if (discipline.DisciplineClass!.TrackLength <= 200)
                        wind = import.Wind;

                    // Outputs from every import are collected into one list, which is empty when
                    // the camera returns no imports.
                    outputs.AddRange(await _resultImportService.UpdateFromCameraResultsAsync(import.DisciplineId, import.CameraImportData, wind, false));
                }
            }
            return outputs;
        }
    }
}
