using System.Collections.Generic;

namespace PritaRel.Domain.Interfaces
{
    /// <summary>
    /// Writes items into a search index. Changes become visible to searches after Commit, and
    /// Rollback drops the changes made since the last commit.
    /// </summary>
    public interface ISearchIndexBuilder<in TItem>
    {
        /// <summary>
        /// Replaces the whole content of the index with the items.
        /// </summary>
        void CreateIndex(IEnumerable<TItem> items);
        void CreateOrUpdateDocument(int id, TItem item);
        void DeleteDocument(int id);
        void Commit();
        void Rollback();
    }
}
