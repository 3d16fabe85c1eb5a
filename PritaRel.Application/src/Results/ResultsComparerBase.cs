/*
 * Provides the shared comparison rules for results, while subclasses choose the direction through
 * CompareTechnical (larger BestResult first) or CompareRun (smaller first). Checks apply in a
 * fixed order. ResultType comes first, then optionally the out-of-competition flag, then missing
 * BestResult values, then OrderHelp as a tie-break on equal BestResult, and last BestResult in the
 * chosen direction.
 */
using System;
using System.Collections.Generic;
using PritaRel.Domain.Entities.User;

namespace PritaRel.Application.Results
{
    internal abstract class ResultsComparerBase : IComparer<Result>
    {
        /// <summary>
        /// When true, in-competition entries sort before out-of-competition ones among results
        /// whose type is Ok.
        /// </summary>
        private readonly bool _outOfCompetitionIsLast;

        public abstract int Compare(Result x, Result y);

        protected ResultsComparerBase(bool outOfCompetitionIsLast)
        {
            _outOfCompetitionIsLast = outOfCompetitionIsLast;
        }

        protected int CompareTechnical(Result x, Result y)
        {
            return CompareInternal(x, y, true);
        }

        protected int CompareRun(Result x, Result y)
        {
            return CompareInternal(x, y, false);
        }

        private int CompareInternal(Result x, Result y, bool isDescending)
        {
            // If either result is not Ok, ordering follows the numeric ResultType values alone.
            // Two non-Ok results of the same type compare equal.
            if (x.ResultType != ResultType.Ok || y.ResultType != ResultType.Ok)
            {
                return CompareByResultType(x.ResultType, y.ResultType);
            }

            // XOR is true only when the flags differ. false.CompareTo(true) is -1, so the
            // in-competition entry comes first.
            if (_outOfCompetitionIsLast && (x.Registration.OutOfCompetition ^ y.Registration.OutOfCompetition))
            {
                return x.Registration.OutOfCompetition.CompareTo(y.Registration.OutOfCompetition);
            }

            if (x.BestResult == null || y.BestResult == null)
            {
                // A missing value counts as 0, and the order is inverted in both modes. In a run,
                // null against 12.5 compares 0 to 12.5, giving -1, which inverts to 1, so the null
                // result sorts after.
                return InvertCompare((x.BestResult ?? 0).CompareTo(y.BestResult ?? 0));
            }

            // The lower OrderHelp wins on a tie. If either OrderHelp is null, equal BestResults
            // fall through and compare as 0.
            if (x.BestResult == y.BestResult && x.OrderHelp != null && y.OrderHelp != null)
            {
                if (x.OrderHelp.Value < y.OrderHelp.Value)
                {
                    return -1;
                }

                return x.OrderHelp.Value <= y.OrderHelp.Value ? 0 : 1;
            }

            return isDescending
                ? InvertCompare((x.BestResult ?? 0).CompareTo(y.BestResult ?? 0))
                : (x.BestResult ?? 0).CompareTo(y.BestResult ?? 0);
        }

        private static int CompareByResultType(ResultType x, ResultType y)
        {
            if (x < y)
            {
                return -1;
            }

            return x <= y ? 0 : 1;
        }

        /// <summary>
        /// Flips the sign and normalises it to -1, 0 or 1.
        /// </summary>
        private static int InvertCompare(int result)
        {
            if (result < 0)
            {
                return 1;
            }

            return result <= 0 ? 0 : -1;
        }
    }
}
