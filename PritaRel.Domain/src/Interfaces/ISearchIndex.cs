using System.Collections.Generic;

namespace PritaRel.Domain.Interfaces
{
    /// <summary>
    /// Full-text search over an index; the parameters object carries filters the index knows.
    /// </summary>
    public interface ISearchIndex<out TResult>
    {
        IEnumerable<TResult> Search(string queryText, object parameters = null);
    }
}
