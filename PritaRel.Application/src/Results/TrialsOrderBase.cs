/*
 * Base type for classes that compute and assign ranks from trials.
 */
using PritaRel.Domain.Entities.User;

namespace PritaRel.Application.Results
{
    internal abstract class TrialsOrderBase
    {
        public abstract void DetermineOrder();
    }
}
