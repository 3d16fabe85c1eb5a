/*
 * Serves the judge list by fetching it from the injected remote data service and sorting it by
 * name before returning it.
 */
using PritaRel.Application.WebServices;
using PritaRel.Application.WebServices.Models;
using PritaRel.Domain.Interfaces;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PritaRel.Application.Services.JudgesService
{
    internal class JudgesService: IJudgesService, IApplicationService
    {
        private readonly IRemoteDataService _remoteDataService;

        public JudgesService(IRemoteDataService remoteDataService)
        {
            _remoteDataService = remoteDataService;
        }

        public async Task<IEnumerable<JudgeDto>> GetJudgesAsync()
        {
            // ToArray runs the sort once, so callers that enumerate the result repeatedly do not
            // repeat the ordering.
            return (await _remoteDataService.GetJudgesAsync()).OrderBy(x => x.Name).ToArray();
        }
    }
}
