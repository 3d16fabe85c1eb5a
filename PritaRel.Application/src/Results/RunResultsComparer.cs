/*
 * A result comparer that ranks run results by delegating to the base CompareRun, passing the
 * out-of-competition flag to the base.
 */
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Utils;
using static PritaRel.Domain.Entities.User.Result;

namespace PritaRel.Application.Results
{
    internal class RunResultsComparer : ResultsComparerBase
    {
        public RunResultsComparer(bool outOfCompetitionIsLast) : base(outOfCompetitionIsLast)
        {
        }

        public override int Compare(PritaRel.Domain.Entities.User.Result x, PritaRel.Domain.Entities.User.Result y)
        {
            return CompareRun(x, y);
        }
    }
}
