/*
 * Supplies Telerik report data sources with results, total-score status and club medal counts
 * fetched over REST from the local service. Each select method builds its own RestInternal, calls
 * one endpoint with at most one query-string filter and returns the deserialized list unchanged,
 * so no state is shared between calls. Only GetClubMedalCounts reshapes data: it requests per-club
 * placing counts capped at three and maps the first three entries into ClubMedalCounts rows.
 * Overloads with the same name differ in endpoint and in whether they filter by one discipline id,
 * a string of ids, or nothing.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using PritaRel.Application.Models.Reporting;
using PritaRel.Application.Score;
using PritaRel.Infrastructure.Reporting.Designer;
using RestSharp;

namespace PritaRel.Infrastructure.Reporting.DataSource
{
    /// <summary>
    /// Counts of placings for each club; the list is indexed by finishing order minus one.
    /// </summary>
    public class OrderCountsDto
    {
        public string ClubTitle { get; set; }

        public string ClubAbbreviation { get; set; }

        /// <summary>
        /// Example: a club with two wins, no second places and one third place arrives as [2, 0,
        /// 1].
        /// </summary>
        public List<int> OrderCounts { get; set; }
    }

    /// <summary>
    /// Medals1 to Medals3 correspond to first to third place.
    /// </summary>
    public class ClubMedalCounts
    {
        public string ClubTitle { get; set; }

        public string ClubAbbreviation { get; set; }

        /// <summary>
        /// Filled from OrderCounts[0] in GetClubMedalCounts; Medals2 and Medals3 come from indexes
        /// 1 and 2.
        /// </summary>
        public int Medals1 { get; set; }

        public int Medals2 { get; set; }

        public int Medals3 { get; set; }
    }

    [DataObject]
    public class ResultsDataSource
    {
        /// <summary>
        /// Filters by a single discipline id, sent as the disciplineId query parameter to the
        /// results-in-discipline route.
        /// </summary>
        [DataObjectMethod(DataObjectMethodType.Select)]
        public IEnumerable<ReportResultDto> GetResults(int disciplineId)
        {
            // A new client is created on every call, so nothing carries over between selects.
            RestInternal rest = new RestInternal();
            return rest
                .Get<List<ReportResultDto>>("api/reporting/results-in-discipline",
                                            new[] {
                                                      new Parameter("disciplineId", disciplineId, ParameterType.QueryString)
                                            });
        }

        /// <summary>
        /// This overload is selected by the parameter type: a string of ids rather than a single
        /// int.
        /// </summary>
        [DataObjectMethod(DataObjectMethodType.Select)]
        public IEnumerable<ReportResultDto> GetResults(string disciplineIds)
        {
            RestInternal rest = new RestInternal();
            return rest
                .Get<List<ReportResultDto>>("api/reporting/results-in-disciplines",
                                            new[] {
                                                      new Parameter("disciplineIds", disciplineIds, ParameterType.QueryString)
                                            });
        }
        
        
        /// <summary>
        /// Calls the reporting-data route for results across phases.
        /// </summary>
        [DataObjectMethod(DataObjectMethodType.Select)]
        public IEnumerable<ReportResultDto> GetOverallPhaseResults(string disciplineIds)
        {
            RestInternal rest = new RestInternal();
            return rest
                .Get<List<ReportResultDto>>("api/reporting-data/overall-phase-results",
                                            new[] {
                                                      new Parameter("disciplineIds", disciplineIds, ParameterType.QueryString)
                                            });
        }
        
        /// <summary>
        /// Returns the same TotalScore shape as the parameterless overload, narrowed to one
        /// discipline.
        /// </summary>
        [DataObjectMethod(DataObjectMethodType.Select)]
        public IEnumerable<TotalScore> GetTotalScoreStatus(int disciplineId)
        {
            RestInternal rest = new RestInternal();
            return rest
                .Get<List<TotalScore>>("api/reporting/total-score-status-in-discipline",
                                       new[] {
                                                      new Parameter("disciplineId", disciplineId, ParameterType.QueryString)
                                             });
        }

        /// <summary>
        /// Sends no filter at all, so the report gets whatever status list the total-score-status
        /// route returns.
        /// </summary>
        [DataObjectMethod(DataObjectMethodType.Select)]
        public IEnumerable<TotalScore> GetTotalScoreStatus()
        {
            RestInternal rest = new RestInternal();
            return rest
                .Get<List<TotalScore>>("api/reporting/total-score-status");
        }

        /// <summary>
        /// The Select is deferred, so the mapping, and any index failure from a short OrderCounts
        /// list, runs when the report enumerates the result rather than inside this method.
        /// </summary>
        [DataObjectMethod(DataObjectMethodType.Select)]
        public IEnumerable<ClubMedalCounts> GetClubMedalCounts()
        {
            // Medal rows follow the order in which the service returns clubs; no sorting is
            // applied here.
            RestInternal rest = new RestInternal();
            // maxOrder 3 asks for counts of places one to three only.
            var res = rest.Get<List<OrderCountsDto>>("api/results/order-counts", new[]
                                                                                 {
                                                                                     new Parameter("maxOrder", 3, ParameterType.QueryString)
                                                                                 });
            // Assumes every club comes back with at least three counts; a shorter list throws. A
            // null response throws as well.
            return res.Select(x => new ClubMedalCounts
            {
                ClubTitle = x.ClubTitle,
                ClubAbbreviation = x.ClubAbbreviation,
                Medals1 = x.OrderCounts[0],
                Medals2 = x.OrderCounts[1],
                Medals3 = x.OrderCounts[2]
            });
        }
    }
}
