/*
 * Provides registration rows to report bindings, with each select method doing one GET through a
 * new RestInternal. The methods differ only in endpoint and query parameter: none for all
 * registrations, a single discipline id, a discipline id list string, or a club id list string. No
 * filtering happens locally, and the server decides how the id list strings are read.
 */
using System.Collections.Generic;
using System.ComponentModel;
using PritaRel.Application.Models.Reporting;
using PritaRel.Infrastructure.Reporting.Designer;
using RestSharp;

namespace PritaRel.Infrastructure.Reporting.DataSource
{
    [DataObject]
    public class RegistrationsDataSource
    {
        [DataObjectMethod(DataObjectMethodType.Select)]
        public IEnumerable<ReportRegistrationDto> GetRegistrations()
        {
            RestInternal rest = new RestInternal();
            return rest.Get<List<ReportRegistrationDto>>("api/reporting/registrations");
        }

        /// <summary>
        /// This overload is chosen when the binding passes an int. The id becomes the disciplineId
        /// query value for the single-discipline endpoint.
        /// </summary>
        [DataObjectMethod(DataObjectMethodType.Select)]
        public IEnumerable<ReportRegistrationDto> GetRegistrations(int disciplineId)
        {
            RestInternal rest = new RestInternal();
            return rest
                .Get<List<ReportRegistrationDto>>("api/reporting/registrations-in-discipline",
                                                  new[] {
                                                      new Parameter("disciplineId", disciplineId, ParameterType.QueryString)
                                                  });
        }

        /// <summary>
        /// This overload is chosen when the binding passes a string. The list text is forwarded as
        /// is, as disciplineIds, to the multi-discipline endpoint.
        /// </summary>
        [DataObjectMethod(DataObjectMethodType.Select)]
        public IEnumerable<ReportRegistrationDto> GetRegistrations(string disciplineIds)
        {
            RestInternal rest = new RestInternal();
            return rest
                .Get<List<ReportRegistrationDto>>("api/reporting/registrations-in-disciplines",
                                                  new[] {
                                                      new Parameter("disciplineIds", disciplineIds, ParameterType.QueryString)
                                                  });
        }

        /// <summary>
        /// This method calls the reporting-data route prefix rather than reporting, and forwards
        /// the club id list string as clubIds.
        /// </summary>
        [DataObjectMethod(DataObjectMethodType.Select)]
        public IEnumerable<ReportRegistrationDto> GetRegistrationsClubs(string clubIds)
        {
            RestInternal rest = new RestInternal();
            return rest
                .Get<List<ReportRegistrationDto>>("api/reporting-data/registrations-clubs-in-disciplines",
                                                  new[] {
                                                      new Parameter("clubIds", clubIds, ParameterType.QueryString)
                                                  });
        }
    }
}
