/*
 * Turns athletes into Lucene documents and searches them by first name, last name and Ean,
 * optionally narrowed to a club. The base class calls CreateDocument when it writes the index.
 * Search takes a searcher from the base, parses the preprocessed text across the three fields,
 * applies the optional club filter, and maps up to 300 hits back to AthleteSearchResult. It then
 * releases the searcher. Both name fields use an analyzer that folds accented letters to ASCII and
 * lowercases them, so stored names match query text that has gone through RemoveDiacritics.
 */
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Enums;
using PritaRel.Domain.Models;
using PritaRel.Shared;
using PritaRel.Shared.Extensions;
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.Core;
using Lucene.Net.Analysis.Miscellaneous;
using Lucene.Net.Analysis.Standard;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.QueryParsers.Classic;
using Lucene.Net.Queries;
using Lucene.Net.Search;
using Lucene.Net.Store;
using Lucene.Net.Util;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PritaRel.Domain.Core.SearchIndex
{
    class AthleteIndex : SearchIndexBase<Athlete, AthleteSearchResult>
    {
        /// <summary>
        /// Only the two name fields have their own analyzer. The PerFieldAnalyzerWrapper built in
        /// the base sends every other field to StandardAnalyzer. The classic parser lowercases
        /// prefix terms such as Novak* but does not run them through these filters, which is why
        /// the query text passes through RemoveDiacritics before parsing.
        /// </summary>
        static readonly IDictionary<string, Analyzer> FieldAnalyzers = new Dictionary<string, Analyzer>
        {
            { nameof(Athlete.FirstName), Lucene.Net.Analysis.Analyzer.NewAnonymous((fieldName, reader) =>
                {
                    StandardTokenizer standardTokenizer = new StandardTokenizer(MatchVersion, reader);
                    TokenStream stream = new ASCIIFoldingFilter(standardTokenizer);
                    stream = new LowerCaseFilter(MatchVersion, stream);
                    return new TokenStreamComponents(standardTokenizer, stream);
                })
            },
            { nameof(Athlete.LastName), Lucene.Net.Analysis.Analyzer.NewAnonymous((fieldName, reader) =>
                {
                    StandardTokenizer standardTokenizer = new StandardTokenizer(MatchVersion, reader);
                    TokenStream stream = new ASCIIFoldingFilter(standardTokenizer);
                    stream = new LowerCaseFilter(MatchVersion, stream);
                    return new TokenStreamComponents(standardTokenizer, stream);
                })
            }
        };

        readonly ILogger<AthleteIndex> _logger;
        /// <summary>
        /// The index lives in ApplicationDataDirectory/Index/Athletes and uses this class's field
        /// analyzers.
        /// </summary>
        public AthleteIndex(ILogger<AthleteIndex> logger)
            :base(System.IO.Path.Combine(new string[] { Paths.ApplicationDataDirectory, "Index", "Athletes" }), FieldAnalyzers, logger)
        {
            _logger = logger;
        }

        protected override Document CreateDocument(Athlete item)
        {
            Document doc = new Document();

            // A StringField is indexed as one untokenized term, so the base's UpdateDocument and
            // DeleteDocuments can match it exactly with the id string.
            doc.Add(new StringField(IdField, item.Id.ToString(), Field.Store.YES));

            // Ean is one of the parsed search fields, but as a StringField it is a single term, so
            // a query word such as 123* matches only Ean values that start with those characters.
            doc.Add(new StringField(nameof(item.Ean), item.Ean.ToString(), Field.Store.YES));
            doc.Add(new TextField(nameof(item.FirstName), item.FirstName, Field.Store.YES));
            doc.Add(new TextField(nameof(item.LastName), item.LastName, Field.Store.YES));
            doc.Add(new StringField(nameof(item.ClubId), item.ClubId.ToString(), Field.Store.YES));
            // A null ClubNumberHost is stored as an empty string, so the club filter can reach
            // such athletes only through ClubId.
            doc.Add(new StringField(nameof(item.ClubNumberHost), item.ClubNumberHost?.ToString() ?? string.Empty, Field.Store.YES));
            doc.Add(new TextField(nameof(AthleteSearchResult.ClubTitle), item.Club.Title, Field.Store.YES));
            doc.Add(new StringField(nameof(AthleteSearchResult.ClubAbbreviation), item.Club.Abbreviation, Field.Store.YES));

            // BirthDate is stored as DateTime.ToBinary, and a missing date as 0. Search turns 0
            // back into DateTime.MinValue.
            doc.Add(new Int64Field(nameof(item.BirthDate), item.BirthDate?.ToBinary() ?? 0, Field.Store.YES));
            doc.Add(new Int32Field(nameof(item.Sex), (int)item.Sex, Field.Store.YES));
            // Stored as 1 when ExternalDatabaseId is set and 0 otherwise. Search reads it back as
            // a boolean.
            doc.Add(new Int32Field(nameof(AthleteSearchResult.IsRegistered), Convert.ToInt32(item.ExternalDatabaseId != null), Field.Store.YES));
            doc.Add(new Int32Field(nameof(item.TransferDeleted), Convert.ToInt32(item.TransferDeleted), Field.Store.YES));

            return doc;
        }

        public override IEnumerable<AthleteSearchResult> Search(string queryText, object parameters = null)
        {
            IndexSearcher searcher = AcquireSearcher();
            try
            {
                // Parsed inside the try, so a text that leaves no query (only spaces or commas) is
                // logged and gives no results.
                Query query = CreateQueryParser(new[] { nameof(Athlete.FirstName), nameof(Athlete.LastName), nameof(Athlete.Ean) }).Parse(PreprocessQueryText(queryText));
                List<AthleteSearchResult> results = new List<AthleteSearchResult>();
                // The filter stays null, which means no restriction, unless both ClubId and
                // ClubNumberHost are given. If only one of them is set, no club filter is applied.
                BooleanFilter filter = null;
                if(parameters is AthleteIndexSearchParameters athleteParameters)
                {
                    if(athleteParameters.ClubId != null && athleteParameters.ClubNumberHost != null)
                    {
                        QueryWrapperFilter clubIdQueryWrapperFilter = new QueryWrapperFilter(new TermQuery(new Term(nameof(Athlete.ClubId), athleteParameters.ClubId.Value.ToString())));
                        QueryWrapperFilter clubNumberHostQueryWrapperFilter = new QueryWrapperFilter(new TermQuery(new Term(nameof(Athlete.ClubNumberHost), athleteParameters.ClubNumberHost.Value.ToString())));

                        // Both clauses are SHOULD, so an athlete passes when either its ClubId or
                        // its ClubNumberHost matches.
                        filter = new BooleanFilter();
                        filter.Add(clubIdQueryWrapperFilter, Occur.SHOULD);
                        filter.Add(clubNumberHostQueryWrapperFilter, Occur.SHOULD);
                    }
                }

                // At most 300 hits are returned, ordered by score.
                foreach(ScoreDoc scoreDoc in searcher.Search(query, filter, 300).ScoreDocs)
                {
                    Document doc = searcher.Doc(scoreDoc.Doc);
                    // A missing or unparsable stored field falls back to 0 or null. For the two
                    // flags, Convert.ToBoolean gives false when the field is absent.
                    results.Add(new AthleteSearchResult
                    {
                        Id = int.TryParse(doc.GetField(IdField)?.GetStringValue(), out int id) ? id : 0,
                        Ean = long.TryParse(doc.GetField(nameof(Athlete.Ean))?.GetStringValue(), out long ean) ? ean : 0,
                        FirstName = doc.GetField(nameof(Athlete.FirstName))?.GetStringValue(),
                        LastName = doc.GetField(nameof(Athlete.LastName))?.GetStringValue(),
                        ClubId = int.TryParse(doc.GetField(nameof(Athlete.ClubId))?.GetStringValue(), out int clubId) ? clubId : 0,
                        ClubTitle = doc.GetField(nameof(AthleteSearchResult.ClubTitle))?.GetStringValue(),
                        ClubAbbreviation = doc.GetField(nameof(AthleteSearchResult.ClubAbbreviation))?.GetStringValue(),
                        BirthDate = DateTime.FromBinary(doc.GetField(nameof(Athlete.BirthDate))?.GetInt64Value() ?? 0),
                        Sex = (Sex)(byte)(doc.GetField(nameof(Athlete.Sex))?.GetInt32Value() ?? 0),
                        IsRegistered = Convert.ToBoolean(doc.GetField(nameof(AthleteSearchResult.IsRegistered))?.GetNumericValue()),
                        TransferDeleted = Convert.ToBoolean(doc.GetField(nameof(Athlete.TransferDeleted))?.GetNumericValue())
                    });
                }
                return results;
            }
            catch(Exception ex)
            {
                // Any failure in parsing or searching is logged and returns an empty sequence
                // instead of throwing.
                _logger.LogError(ex, "Search index failed");
                return Enumerable.Empty<AthleteSearchResult>();
            }
            finally
            {
                // The release happens in finally, so the searcher's reference is returned even
                // when the search fails.
                ReleaseSearcher(searcher);
            }
        }

        /// <summary>
        /// The text is split on commas and each part is trimmed, with empty parts dropped. In each
        /// part, every space-separated word becomes a prefix term, and the words are joined with
        /// AND. Several parts are wrapped in parentheses and joined with OR. For example, Novak
        /// Jana, Petr becomes (Novak* AND Jana*) OR (Petr*). A single part such as Novak Jana
        /// becomes Novak* AND Jana* without parentheses.
        /// </summary>
        private string PreprocessQueryText(string queryText)
        {
            string[] queryTexts = queryText.RemoveDiacritics().Split(',').Where(x => !string.IsNullOrEmpty(x.Trim())).ToArray();
            for (int i = 0; i < queryTexts.Length; ++i)
            {
                queryTexts[i] = queryTexts[i].Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries).Aggregate("", (current, next) => current + (string.IsNullOrEmpty(current) ? next + "*" : " AND " + next + "*")); // each token (word) must be matched by the athlete's record
            }
            return queryTexts.Length == 1 ? queryTexts.FirstOrDefault() ?? string.Empty : queryTexts.Aggregate("", (current, next) => current + (string.IsNullOrEmpty(current) ? @"(" + next + ")" : " OR (" + next + ")")); // record may match just one query
        }
    }
}
