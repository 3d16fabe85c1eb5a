/*
 * Writes rows of T to a stream as CSV. T must have a parameterless constructor, and `in` allows a
 * writer for a base type to be used where a derived type is expected.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace PritaRel.Application.Csv
{
    public interface ICsvWriter<in T> where T : new()
    {
        Task<Stream> WriteAsync(IEnumerable<T> data);
    }
}
