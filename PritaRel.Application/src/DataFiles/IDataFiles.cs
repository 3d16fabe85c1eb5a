/*
 * Singleton lookup of data files by name, returning every match, plus an asynchronous text read of
 * a chosen file.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PritaRel.Domain.Interfaces;

namespace PritaRel.Application.DataFiles
{
    internal interface IDataFiles : ISingletonDependency
    {
        IEnumerable<DataFileInfo> Find(string fileName);

        Task<string> ReadTextAsync(DataFileInfo dataFileInfo);
    }
}
