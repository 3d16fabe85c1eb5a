/*
 * Ranks technical-discipline competitors from their trial marks. DetermineOrder parses each row's
 * marks and sorts them best first. It then orders the rows by best mark and by each next-best
 * mark. Rows with identical marks share a rank, and the next distinct row skips the shared places.
 */
using PritaRel.Domain.Common;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Utils;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using static PritaRel.Domain.Entities.User.Result;

namespace PritaRel.Application.Results
{
    internal class TechnicalTrialsOrder : TrialsOrderBase
    {
        private TrialsOrder[] _trials;

        public TechnicalTrialsOrder(IEnumerable<TrialsOrder> trials)
        {
            _trials = trials.ToArray();
        }

        private decimal ParseTrial(string value)
        {
            // Empty, missing or unparsable marks count as 0, so they sort below any positive mark.
            if (string.IsNullOrEmpty(value))
            {
                return 0.0m;
            }

            // Commas become dots before invariant parsing, so "7,85" and "7.85" both give 7.85.
            bool isOk = decimal.TryParse(value.Replace(",", "."), NumberStyles.Any, CultureInfo.InvariantCulture, out decimal result);

            if (!isOk)
            {
                return 0.0m;
            }

            return result;
        }

        private bool CompareRows(int rowIndexA, int rowIndexB)
        {
            decimal[] valuesRowA = _trials[rowIndexA].TrialConvertedValues;
            decimal[] valuesRowB = _trials[rowIndexB].TrialConvertedValues;

            // Rows count as tied only if every converted value matches; the loop runs over row A's
            // length, so row B must be at least as long.
            for (int i = 0; i < valuesRowA.Length; i++)
            {
                if (valuesRowA[i] != valuesRowB[i])
                {
                    return false;
                }
            }

            return true;
        }

        public override void DetermineOrder()
        {
            foreach (TrialsOrder trial in _trials)
            {
                // Each row's marks are sorted descending, so index 0 holds its best mark and later
                // indices hold its next-best marks.
                trial.TrialConvertedValues = trial.TrialValues
                    .Select(ParseTrial)
                    .OrderByDescending(x => x)
                    .ToArray();
            }

            var orderByQuery = _trials
                .OrderByDescending(x => x.TrialConvertedValues[0]);

            // Each row needs at least TechnicalDisciplineTrialsCount values, or the tie-break
            // indexing throws.
            for (int i = 1; i < GlobalConstants.TechnicalDisciplineTrialsCount; i++)
            {
                // The copy gives each lambda its own index; capturing i directly would make every
                // ThenByDescending read the final loop value.
                int trialIndex = i;

                orderByQuery = orderByQuery
                    .ThenByDescending(x => x.TrialConvertedValues[trialIndex]);
            }

            _trials = orderByQuery.ToArray();

            int currentOrder = 1;
            int sameOrderCount = 0;

            // Example: marks [8,7], [8,7] and [7.5,7] give ranks 1, 1 and 3, because the third row
            // adds the two tied places to the current rank.
            for (int i = 0; i < _trials.Length; i++)
            {
                if (i > 0 && !CompareRows(i - 1, i))
                {
                    currentOrder += sameOrderCount;

                    sameOrderCount = 1;

                    _trials[i].Order = currentOrder;
                }
                else
                {
                    _trials[i].Order = currentOrder;

                    sameOrderCount++;
                }
            }
        }
    }
}
