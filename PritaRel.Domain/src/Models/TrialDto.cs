using System;
using System.Collections.Generic;
using PritaRel.Domain.Entities.User;

namespace PritaRel.Domain.Models
{
    /// <summary>
    /// One attempt of a result; Number is 1-based and Value is the attempt as entered.
    /// </summary>
    public class TrialDto
    {
        public int Id { get; set; }
        public int ResultId { get; set; }
        public int Number { get; set; }
        public string Value { get; set; }
        public decimal? Wind { get; set; }
        public bool IsCurrent { get; set; }
    }

    /// <summary>
    /// The attempts of one result with the athlete they belong to. Trials and Winds are ordered by
    /// trial number, so their items pair up by position.
    /// </summary>
    public class TrialsDto
    {
        public int ResultId { get; set; }
        public string BestResult { get; set; }
        /// <summary>
        /// The best of the first three attempts.
        /// </summary>
        public string AdvanceResult { get; set; }
        public ResultType ResultType { get; set; }
        public int Bib { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public DateTime? BirthDate { get; set; }
        public string Country { get; set; }
        public int Track { get; set; }
        public string ClubAbbreviation { get; set; }
        public string ClubTitle { get; set; }
        public IEnumerable<string> Trials { get; set; }
        public IEnumerable<decimal?> Winds { get; set; }
    }
}
