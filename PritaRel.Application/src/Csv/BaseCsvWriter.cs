/*
 * Serializes records to semicolon-delimited CSV in memory and returns them as a new readable
 * stream. An optional class map, registered once in the constructor, fixes the columns and their
 * order.
 */
using PritaRel.Domain.Interfaces;
using CsvHelper;
using CsvHelper.Configuration;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace PritaRel.Application.Csv
{
    internal class BaseCsvWriter<T> : ICsvWriter<T> where T : new()
    {
        private readonly Configuration _configuration = new Configuration
        {
            Delimiter = ";",
            Encoding = Encoding.UTF8
        };

        protected BaseCsvWriter(ClassMap classMap = null)
        {
            if (classMap != null)
            {
                _configuration.RegisterClassMap(classMap);
            }
        }

        public async Task<Stream> WriteAsync(IEnumerable<T> data)
        {
            using var stream = new MemoryStream();
            using var writer = new StreamWriter(stream);
            using var csv = new CsvWriter(writer, _configuration);

            csv.WriteRecords(data);
            // Flushing pushes the buffered text into the memory stream before its bytes are
            // copied.
            await writer.FlushAsync();

            // The source stream is disposed when the method returns, so its bytes are copied into
            // a new stream positioned at zero.
            return new MemoryStream(stream.ToArray());
        }
    }
}
