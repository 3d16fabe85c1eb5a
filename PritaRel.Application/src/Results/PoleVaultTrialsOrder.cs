/*
 * Ranks pole-vault trial records and writes each rank back into the Order of the caller's
 * TrialsOrder objects. Each record's per-height strings are reduced to a vector made of three
 * parts: the index of the last entry containing "o", that entry's length, and the number of "x"
 * characters up to that entry. Records are sorted by highest index first, then shortest entry,
 * then fewest "x". Equal vectors share a rank, and the next distinct vector skips the shared
 * places.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MoreLinq;

namespace PritaRel.Application.Results
{
    internal class PoleVaultTrialsOrder : TrialsOrderBase
    {
        private readonly TrialsOrder[] _trialsOrders;

        public PoleVaultTrialsOrder(IEnumerable<TrialsOrder> trialsOrders)
        {
            _trialsOrders = trialsOrders.ToArray();
        }

        public override void DetermineOrder()
        {
            // Works on TrialsOrderInternal copies so a TrialVector can be attached; ranks reach
            // the originals only through the ResultId lookup at the end.
            var trials = _trialsOrders.Select(x => new TrialsOrderInternal(x.ResultId, x.TrialValues)).ToArray();

            foreach (var trial in trials)
            {
                var lastHeightIndex = -1;

                // A null or empty entry ends the scan, so later heights are ignored. If no entry
                // contains "o", the index stays -1.
                for (var j = 0; j < trial.TrialValues.Length; j++)
                {
                    if (string.IsNullOrEmpty(trial.TrialValues[j]))
                    {
                        break;
                    }

                    if (trial.TrialValues[j].Contains("o"))
                    {
                        lastHeightIndex = j;
                    }
                }

                var missCount = 0;
                // Aggregate without a seed throws on an empty sequence, so it runs only when at
                // least one entry is at or below the last index.
                var entriesUpToLastHeight = MoreEnumerable.Index(trial.TrialValues).Where(x => x.Key <= lastHeightIndex).Select(x => x.Value).ToArray();

                if (entriesUpToLastHeight.Any())
                {
                    // Concatenates the entries and counts "x" characters. For example,
                    // ["o","xo","xxo"] gives "oxoxxo", which is 3 misses, so the vector is (2, 3,
                    // 3).
                    missCount = entriesUpToLastHeight.Aggregate((a, b) => a + b).Count(x => x.ToString() == "x");
                }

                // When no height contains "o", the vector is (-1, 0, 0), which sorts after every
                // record that has a height.
                var lastHeightEntryLength = lastHeightIndex >= 0 ? trial.TrialValues[lastHeightIndex].Length : 0;

                trial.TrialVector = new Tuple<int, int, int>(lastHeightIndex, lastHeightEntryLength, missCount);
            }

            trials = trials
                .OrderByDescending(x => x.TrialVector.Item1)
                .ThenBy(x => x.TrialVector.Item2)
                .ThenBy(x => x.TrialVector.Item3).ToArray();

            var order = 1;
            var counter = 0;

            // Competition ranking: counter is the size of the current tie group. For example,
            // vectors A, A, B give ranks 1, 1, 3, because order becomes 1 + 2 at the third record.
            for (var i = 0; i < trials.Length; i++)
            {
                if (i > 0 && !trials[i - 1].TrialVector.Equals(trials[i].TrialVector))
                {
                    order += counter;
                    counter = 1;
                }
                else
                {
                    counter++;
                }

                _trialsOrders.First(x => x.ResultId == trials[i].ResultId).Order = order;
            }
        }
    }
}
