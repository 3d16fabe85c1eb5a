using System.Collections.Generic;
using System.IO;
using System.Text;

namespace PritaRel.Domain.Interfaces
{
    /// <summary>
    /// Reads CSV records from a stream in the given encoding.
    /// </summary>
    public interface ICsvReader<out T> where T : new()
    {
        IEnumerable<T> Read(Stream inputStream, Encoding encoding);
    }
}
