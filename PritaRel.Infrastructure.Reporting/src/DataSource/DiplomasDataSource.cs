/*
 * Gives report designers a select method that fetches diploma rows from the local reporting API.
 * The discipline id list string is passed unchanged as the disciplineIds query-string parameter.
 */
using System.Collections.Generic;
using System.ComponentModel;
using PritaRel.Application.Models.Reporting;
using PritaRel.Infrastructure.Reporting.Designer;
using RestSharp;

namespace PritaRel.Infrastructure.Reporting.DataSource
{
    [DataObject]
    public class DiplomasDataSource
    {
        [DataObjectMethod(DataObjectMethodType.Select)]
        public IEnumerable<ReportDiplomaDto> GetDiplomas(string disciplineIds)
        {
            RestInternal rest = new RestInternal();

            return rest.Get<List<ReportDiplomaDto>>("api/reporting-data/diplomas", new[]
            {
                new Parameter("disciplineIds", disciplineIds, ParameterType.QueryString)
            });
        }
    }
}
