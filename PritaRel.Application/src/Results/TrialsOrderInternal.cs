/*
 * Extends TrialsOrder with a TrialVector tuple that PoleVaultTrialsOrder computes, sorts by and
 * compares for ties.
 */
using System;

namespace PritaRel.Application.Results
{
    internal class TrialsOrderInternal : TrialsOrder
    {
        public Tuple<int, int, int> TrialVector { get; set; }

        public TrialsOrderInternal(int resultId, string[] trialValues)
            : base(resultId, trialValues)
        {
        }
    }
}
