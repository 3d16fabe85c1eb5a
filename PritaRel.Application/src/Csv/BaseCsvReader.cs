/*
 * Reads semicolon-delimited CSV into records of T and turns CsvHelper header, missing-field and
 * conversion failures into DomainException with a localized user message. The constructor builds
 * one Configuration whose callbacks throw those exceptions. Subclasses then register their class
 * map on that Configuration in their own constructors, which run after this one, so the callbacks
 * can find the map for T. Read loads every record while the stream is still open. If a caught
 * CsvHelperException wraps a DomainException, Read rethrows the DomainException itself.
 */
using PritaRel.Application.Csv.Converters;
using PritaRel.Domain.Exceptions;
using PritaRel.Domain.Interfaces;
using CsvHelper;
using CsvHelper.Configuration;
using CsvHelper.TypeConversion;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace PritaRel.Application.Csv
{
    internal class CsvTypeConverterExceptionData
    {
        public int Row { get; set; }
        public int Field { get; set; }
        public string FieldName { get; set; }
        public string FieldValue { get; set; }
    }

    internal class CsvMissingFieldExceptionData
    {
        public int Row { get; set; }
        public int Field { get; set; }
    }

    internal class BaseCsvReader<T> : LocalizableService, ICsvReader<T> where T : new()
    {
        protected Configuration Configuration { get; }

        public BaseCsvReader()
        {
            Configuration = new Configuration
            {
                Delimiter = ";",
                TrimOptions = TrimOptions.Trim,
                HeaderValidated = OnHeaderValidated,
                MissingFieldFound = OnMissingFieldFound,
                ReadingExceptionOccurred = OnReadingExceptionOccurred
            };
        }

        private void OnHeaderValidated(bool isValid, string[] headerNames, int headerNameIndex, ReadingContext context)
        {
            if (!isValid)
            {
                // Needs a class map registered for T. The matching member map's Index is
                // zero-based and column is one-based for the user, so index 4 is reported as
                // column 5.
                int index = Configuration.Maps[typeof(T)].MemberMaps.First(x => x.Data.Names[headerNameIndex] == headerNames[headerNameIndex]).Data.Index;
                int column = index + 1;

                throw new DomainException(
                    string.Format("Header matching [{0}] names at index '{1}' was not found", string.Join(",", headerNames), index),
                    string.Format(GetLocalizedString("CSV_INVALID_COLUMN_ERROR"), headerNames[headerNameIndex], column));
            }
        }

        private void OnMissingFieldFound(string[] headerNames, int index, ReadingContext context)
        {
            // Takes the member map at the same position as the missing field's index, so class
            // maps must declare their members in column order. The member's first name is
            // reported.
            string columnName = Configuration.Maps[typeof(T)].MemberMaps[index].Data.Names[0];
            int column = index + 1;

            throw new DomainException($"Field at index '{index}' does not exist!",
                string.Format(GetLocalizedString("CSV_MISSING_FIELD_ERROR"), columnName, column, context.Row));
        }

        private bool OnReadingExceptionOccurred(CsvHelperException csvHelperException)
        {
            if (csvHelperException is TypeConverterException typeConvertException)
            {
                int row = typeConvertException.ReadingContext.Row;
                // CurrentIndex is zero-based; adding one gives the column number shown to the
                // user.
                int column = typeConvertException.ReadingContext.CurrentIndex + 1;

                throw new DomainException(typeConvertException.Message,
                    string.Format(GetLocalizedString("CSV_FORMAT_ERROR"), row, column, typeConvertException.Text));
            }

            // Returning true lets CsvHelper rethrow the exception; only type conversion failures
            // are turned into a DomainException here.
            return true;
        }

        public virtual IEnumerable<T> Read(Stream inputStream, Encoding encoding)
        {
            using StreamReader reader = new StreamReader(inputStream, encoding);

            IEnumerable<T> ReadRecords()
            {
                using var csv = new CsvReader(reader, Configuration);
                // GetRecords is lazy. ToArray reads every row before the CsvReader and
                // StreamReader are disposed; returning the lazy sequence would enumerate after
                // disposal.
                return csv.GetRecords<T>().ToArray();
            }

            try
            {
                return ReadRecords();
            }
            catch (CsvHelperException csvHelperException)
            {
                // A DomainException thrown from a callback can arrive wrapped in a
                // CsvHelperException; it is unwrapped so callers get the localized domain error.
                if(csvHelperException.InnerException is DomainException domainException)
                {
                    throw domainException;
                }

                // Any other CsvHelper failure propagates unchanged with its original stack.
                throw;
            }
        }
    }
}
