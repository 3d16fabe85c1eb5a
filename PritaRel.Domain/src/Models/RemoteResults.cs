using System.Collections.Generic;
using PritaRel.Domain.Entities.User;

namespace PritaRel.Domain.Models
{
    /// <summary>
    /// The results of a race in the federation's result format.
    /// </summary>
    public class RemoteRaceResult
    {
        public int? ExternalDatabaseId { get; set; }
        public IEnumerable<RemoteDisciplineResult> DisciplineResults { get; set; }
    }

    public class RemoteDisciplineResult
    {
        public int DisciplineClassId { get; set; }
        public int CategoryClassId { get; set; }
        public IEnumerable<RemoteResult> Results { get; set; }
    }

    /// <summary>
    /// One registration with its result. BirthDate is ISO text, BestResult is written as the
    /// discipline shows it, and a relay has its members' surnames in LastName.
    /// </summary>
    public class RemoteResult
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string BirthDate { get; set; }
        public string ClubAbbreviation { get; set; }
        public string ClubTitle { get; set; }
        public int? Order { get; set; }
        public int? OrderInternal { get; set; }
        public bool OrderHelpEquality { get; set; }
        public ResultType ResultType { get; set; }
        public string BestResult { get; set; }
        public decimal? BestWind { get; set; }
        public string RegistrationBestResult { get; set; }
        public decimal? RegistrationBestWind { get; set; }
        public decimal? Score { get; set; }
        public IEnumerable<string> Trials { get; set; }
        public IEnumerable<decimal?> Winds { get; set; }
    }
}
