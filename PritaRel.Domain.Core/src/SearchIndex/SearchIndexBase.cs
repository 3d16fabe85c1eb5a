/*
 * Manages one on-disk Lucene index. A single IndexWriter is opened over an FSDirectory in the
 * constructor, and a SearcherManager is created lazily once an index exists in that directory. The
 * write methods change the index and flush through the writer but do not commit. Commit makes
 * those changes durable and refreshes the searcher, while Rollback discards them. Subclasses
 * supply CreateDocument and Search, and must pair AcquireSearcher with ReleaseSearcher. Documents
 * are identified by the IdField term.
 */
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.Miscellaneous;
using Lucene.Net.Analysis.Standard;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.QueryParsers.Classic;
using Lucene.Net.Search;
using Lucene.Net.Store;
using Lucene.Net.Util;
using Microsoft.Extensions.Logging;
using PritaRel.Domain.Interfaces;
using PritaRel.Shared.Diagnostics;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PritaRel.Domain.Core.SearchIndex
{
    abstract class SearchIndexBase<TItem, TResult> : ISearchIndexBuilder<TItem>, ISearchIndex<TResult>
    {
        /// <summary>
        /// The same version is used by the analyzers, the writer config and the query parser.
        /// </summary>
        protected static readonly LuceneVersion MatchVersion = LuceneVersion.LUCENE_48;
        /// <summary>
        /// Subclasses must store the item id under this name as an untokenized field so update and
        /// delete can find it by exact term.
        /// </summary>
        public const string IdField = "Id";

        bool disposed;
        /// <summary>
        /// Stays null until an index exists in the directory, and is built on the first access
        /// after that.
        /// </summary>
        SearcherManager _searcherManager;

        readonly FSDirectory _indexDirectory;
        DirectoryReader _directoryReader;

        protected PerFieldAnalyzerWrapper Analyzer { get; private set; }
        protected IndexWriter IndexWriter { get; private set; }

        readonly ILogger _logger;

        private SearcherManager SearcherManager
        {
            get
            {
                if (_searcherManager == null)
                {
                    // create SearcherManager from IndexReader if index has been created
                    if (DirectoryReader.IndexExists(_indexDirectory))
                    {
                        // The manager is opened on the directory rather than the writer, so
                        // searchers see only committed changes. The null factory gives plain
                        // IndexSearcher instances.
                        _directoryReader = DirectoryReader.Open(_indexDirectory);
                        _searcherManager = new SearcherManager(_directoryReader.Directory, null);
                    }
                }
                return _searcherManager;
            }
        }

        protected SearchIndexBase(string indexDirectoryPath, ILogger logger)
        {
            _indexDirectory = FSDirectory.Open(new DirectoryInfo(indexDirectoryPath));
            _logger = logger;
            Initialize(null);
        }

        protected SearchIndexBase(string indexDirectoryPath, IDictionary<string, Analyzer> fieldAnalyzers, ILogger logger)
        {
            _indexDirectory = FSDirectory.Open(new DirectoryInfo(indexDirectoryPath));
            _logger = logger;
            Initialize(fieldAnalyzers);
        }

        private void Initialize(IDictionary<string, Analyzer> fieldAnalyzers)
        {
            // Any field without an entry in fieldAnalyzers uses StandardAnalyzer.
            Analyzer = fieldAnalyzers != null ? new PerFieldAnalyzerWrapper(new StandardAnalyzer(MatchVersion), fieldAnalyzers)
                : new PerFieldAnalyzerWrapper(new StandardAnalyzer(MatchVersion));
            CreateIndexWriter();
        }

        private void CreateIndexWriter()
        {
            // The writer holds the directory's write lock, so only one writer per index path can
            // be open at a time.
            IndexWriter = new IndexWriter(_indexDirectory, new IndexWriterConfig(MatchVersion, Analyzer));
        }

        /// <summary>
        /// Creates new index.
        /// </summary>
        /// <param name="items">Items to be written to index.</param>
        public void CreateIndex(IEnumerable<TItem> items)
        {
            _logger.LogInformation("Creating index...");
            Measure measure = new Measure();
            measure.Begin();
            IndexWriter indexWriter = GetIndexWriter();
            // Everything is deleted and rewritten, but nothing is committed here, so Rollback
            // still restores the previous index until Commit is called.
            indexWriter.DeleteAll();

            // All documents are built in memory before any of them are written.
            List<Document> documents = items.Select(CreateDocument).ToList();
            indexWriter.AddDocuments(documents);
            // Flushing writes buffered documents and applies deletes to segments, but the changes
            // become durable and searchable only after Commit.
            indexWriter.Flush(true, true);
            _logger.LogInformation($"Index created in {measure.End()}");
        }

        /// <summary>
        /// Creates or updates document.
        /// </summary>
        /// <param name="id">Item id which identifies document.</param>
        /// <param name="item">Item itself.</param>
        public void CreateOrUpdateDocument(int id, TItem item)
        {
            IndexWriter indexWriter = GetIndexWriter();
            // Any document whose Id term equals this id is removed and the new one is added, so a
            // new id is a plain add. The id must equal the value CreateDocument stores in IdField,
            // or the old document stays.
            indexWriter.UpdateDocument(new Term(IdField, id.ToString()), CreateDocument(item));
            indexWriter.Flush(true, true);
        }

        /// <summary>
        /// Deletes complete index.
        /// </summary>
        public void DeleteIndex()
        {
            IndexWriter indexWriter = GetIndexWriter();
            indexWriter.DeleteAll();
            indexWriter.Flush(true, true);
        }

        /// <summary>
        /// Deletes document.
        /// </summary>
        /// <param name="id">Item id which identifies document.</param>
        public void DeleteDocument(int id)
        {
            IndexWriter indexWriter = GetIndexWriter();
            // An id with no matching document changes nothing.
            indexWriter.DeleteDocuments(new Term(IdField, id.ToString()));
            indexWriter.Flush(true, true);
        }

        public void Commit()
        {
            // MaybeRefresh does not block and may skip a refresh while another one is running.
            // AcquireSearcher still does a blocking refresh if the searcher is stale.
            IndexWriter.Commit();
            SearcherManager.MaybeRefresh();
        }

        public void Rollback()
        {
            // Rollback closes the writer as well, and the next write method opens a new one
            // through GetIndexWriter.
            IndexWriter.Rollback();
        }

        protected Lucene.Net.QueryParsers.Classic.QueryParser CreateQueryParser(string[] fields)
        {
            // Each term without a field prefix is searched in all the given fields, using the same
            // analyzer as indexing.
            return new MultiFieldQueryParser(MatchVersion, fields, Analyzer);
        }

        /// <summary>
        /// Acquires IndexSearcher.
        /// </summary>
        /// <returns>Instance of IndexSearcher with up-to-date index.</returns>
        protected IndexSearcher AcquireSearcher()
        {
            // The check compares the current searcher with the latest commit. The blocking refresh
            // ensures the returned searcher reflects it.
            if (!SearcherManager.IsSearcherCurrent())
            {
                // Update index reader.
                SearcherManager.MaybeRefreshBlocking();
            }
            // Acquire increments a reference count, so every acquired searcher must be passed to
            // ReleaseSearcher.
            return SearcherManager.Acquire();
        }

        /// <summary>
        /// Releases IndexSearcher.
        /// </summary>
        /// <param name="searcher">Instance of IndexSearcher.</param>
        protected void ReleaseSearcher(IndexSearcher searcher)
        {
            SearcherManager.Release(searcher);
        }

        /// <summary>
        /// Gets IndexWriter and creates new one if it is disposed.
        /// </summary>
        /// <returns>IndexWriter.</returns>
        protected IndexWriter GetIndexWriter()
        {
            if (disposed)
            {
                throw new ObjectDisposedException("SearchIndexBase");
            }
            // This reopens the writer after Rollback or any other close, as long as the index
            // itself is not disposed.
            if (IndexWriter == null || IndexWriter.IsClosed)
            {
                IndexWriter?.Dispose();
                CreateIndexWriter();
            }
            return IndexWriter;
        }

        /// <summary>
        /// Creates lucene document from item of type T.
        /// </summary>
        /// <param name="item">Item.</param>
        /// <returns>Lucene document.</returns>
        protected abstract Document CreateDocument(TItem item);

        public void Dispose()
        {
            InternalDispose();
        }

        /// <summary>
        /// Disposes managed and unmanaged resources.
        /// </summary>
        protected virtual void InternalDispose()
        {
            // A second Dispose throws instead of being ignored.
            if (disposed)
            {
                throw new ObjectDisposedException("SearchIndexBase");
            }
            // The flag is set first, so GetIndexWriter refuses to reopen a writer during or after
            // disposal.
            disposed = true;
            // The writer and searcher manager are disposed before the directory they use.
            IndexWriter?.Dispose();
            _searcherManager?.Dispose();
            _indexDirectory?.Dispose();
        }

        public abstract IEnumerable<TResult> Search(string queryText, object parameters = null);
    }
}
