using PritaRel.Domain.Interfaces.Database;
using PritaRel.Domain.Values;
using System;
using System.Collections.Generic;

namespace PritaRel.Domain.Entities.User
{
    /// <summary>
    /// Result of a registration; the Id is the Id of the registration. BestResult is in
    /// milliseconds for timed disciplines and in metres for measured ones (see ResultConverter).
    /// </summary>
    public class Result : IEntity
    {
        public int Id { get; set; }
        public Registration Registration { get; set; }
        public ResultType ResultType { get; set; }
        public decimal? BestResult { get; set; }
        public decimal? NetResult { get; set; }
        public bool HasHandicapAdjustment { get; set; }
        public decimal? BestWind { get; set; }
        public decimal? ReactionTime { get; set; }
        public bool WithCamera { get; set; }
        public int? Order { get; set; }
        public int? OrderHelp { get; set; }
        public int? OrderInternal { get; set; }
        public int? OrderAdvance { get; set; }
        public decimal? Score { get; set; }
        public string Record { get; set; }
        public QualifyValueObject Qualify { get; set; }
        public string DQRule { get; set; }
        public DateTime? Date { get; set; }
        public ICollection<Trial> Trials { get; set; }

        /// <summary>
        /// A valid result is an Ok result with a mark.
        /// </summary>
        public bool IsValidResult()
        {
            return ResultType == ResultType.Ok && BestResult.HasValue;
        }
    }
}
