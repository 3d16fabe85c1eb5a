/*
 * Supplies discipline lists to report data bindings, with every method starting from one HTTP GET
 * through a new RestInternal. GetFilteredDisciplines sends all of its filter values to the server.
 * The day, id and cup-class methods instead fetch the full list from api/reporting/disciplines and
 * filter it in memory. Their filter arguments are JSON integer array strings such as "[1,3]". A
 * null or empty string, or an empty array, leaves that filter off and returns the unfiltered set.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using PritaRel.Domain.Common;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.DisciplineService.Model;
using PritaRel.Infrastructure.Reporting.Designer;
using RestSharp;
using Newtonsoft.Json;

namespace PritaRel.Infrastructure.Reporting.DataSource
{
    [DataObject]
    public class DisciplinesDataSource
    {
        #region Default API

        [DataObjectMethod(DataObjectMethodType.Select)]
        public IEnumerable<DisciplineDto> GetDisciplines()
        {
            RestInternal rest = new RestInternal();
            return rest.Get<List<DisciplineDto>>("api/reporting/disciplines");
        }

        [DataObjectMethod(DataObjectMethodType.Select)]
        public IEnumerable<DisciplineDto> GetFilteredDisciplines(string days, string text, string disciplineTypes, string disciplineClass, string categoryClass, string startTime, string stopTime)
        {
            RestInternal rest = new RestInternal();
            // Every value is sent as QueryStringWithoutEncode, so it goes into the URL exactly as
            // given and callers must supply text that is already URL-safe.
            return rest
                .Get<List<DisciplineDto>>(
                    "api/reporting/filtered-disciplines", new[]
                                                          {
                                                              new Parameter("Days", days, ParameterType.QueryStringWithoutEncode),
                                                              new Parameter("Text", text, ParameterType.QueryStringWithoutEncode),
                                                              new Parameter("DisciplineTypes", disciplineTypes, ParameterType.QueryStringWithoutEncode),
                                                              new Parameter("DisciplineClassIds", disciplineClass, ParameterType.QueryStringWithoutEncode),
                                                              new Parameter("CategoryClassIds", categoryClass, ParameterType.QueryStringWithoutEncode),
                                                              new Parameter("StartTimeMin", DecapsulateStringValue(startTime), ParameterType.QueryStringWithoutEncode),
                                                              new Parameter("StartTimeMax", DecapsulateStringValue(stopTime), ParameterType.QueryStringWithoutEncode)
                                                          });
        }

        [DataObjectMethod(DataObjectMethodType.Select)]
        public IEnumerable<DisciplineDto> GetDisciplines(string days)
        {
            var data = GetDisciplines();
            if (!string.IsNullOrEmpty(days))
            {
                // Text that is not a JSON integer array makes JsonConvert throw here, so the
                // parameter must look like [1,2].
                var daysArray = JsonConvert.DeserializeObject<int[]>(days);
                if (daysArray.Any())
                {
                    // The Where is lazy and runs when the report enumerates the result, over the
                    // list already fetched; for example, "[2]" keeps only disciplines whose Day is
                    // 2.
                    return data.Where(x => daysArray.Contains(x.Day));
                }
            }

            return data;
        }

        [DataObjectMethod(DataObjectMethodType.Select)]
        public IEnumerable<DisciplineDto> GetDisciplinesById(string disciplineIds)
        {
            var data = GetDisciplines();
            if (!string.IsNullOrEmpty(disciplineIds))
            {
                var disciplineIdsArray = JsonConvert.DeserializeObject<int[]>(disciplineIds);
                if (disciplineIdsArray.Any())
                {
                    // The filtered sequence is assigned back to data rather than returned early,
                    // which gives the same result as the day overload's early return.
                    data = data.Where(x => disciplineIdsArray.Contains(x.Id));
                }
            }

            return data;
        }

        [DataObjectMethod(DataObjectMethodType.Select)]
        public IEnumerable<DisciplineDto> GetRadioCupDisciplines(string days)
        {
            // Filter by Radio Cup
            var data = GetDisciplines().Where(x => x.DisciplineClassId == GlobalConstants.RadioCupDisciplineClassId);

            // Filter by day
            if (!string.IsNullOrEmpty(days))
            {
                var daysArray = JsonConvert.DeserializeObject<int[]>(days);
                if (daysArray.Any())
                {
                    return data.Where(x => daysArray.Contains(x.Day));
                }
            }

            return data;
        }

        [DataObjectMethod(DataObjectMethodType.Select)]
        public IEnumerable<DisciplineDto> GetIntermediateSchoolCupDisciplines(string days)
        {
            // Filter by Intermediate School Cup
            var data = GetDisciplines().Where(x => x.DisciplineClassId == GlobalConstants.IntermediateSchoolCupDisciplineClassId);

            // Filter by day
            if (!string.IsNullOrEmpty(days))
            {
                var daysArray = JsonConvert.DeserializeObject<int[]>(days);
                if (daysArray.Any())
                {
                    return data.Where(x => daysArray.Contains(x.Day));
                }
            }

            return data;
        }

        #endregion

        #region Private

        /// <summary>
        /// Strips every backslash, double quote and capital Z from the value, wherever they appear,
        /// not only at the ends; a null value stays null through the ?. operator.
        /// </summary>
        private static string DecapsulateStringValue(string value)
        {
            return value?.Replace("\\", "").Replace("\"", "").Replace("Z", "");
        }
        #endregion
    }
}
