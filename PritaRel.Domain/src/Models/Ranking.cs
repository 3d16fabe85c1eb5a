/*
 * Transfer shapes for trial updates: one for a result with sequences of trial values and winds,
 * one for a single numbered trial.
 */
using System.Collections.Generic;

namespace PritaRel.Domain.Models
{
    #region First

    public class TrialsUpdateDto
    {
        public int             ResultId { get; set; }
        public IEnumerable<string>  Trials   { get; set; }
        public IEnumerable<decimal?> Winds    { get; set; }
    }

    public class TrialUpdateDto
    {
        public int     Number { get; set; }
        /// <summary>
        /// Held as text, as in Trial, whose value GetValueAsDecimal parses with either comma or dot
        /// as the decimal separator.
        /// </summary>
        public string  Value  { get; set; }
        public decimal? Wind  { get; set; }
    }

    #endregion
}
