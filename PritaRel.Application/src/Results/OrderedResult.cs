/*
 * Pairs a Result with three nullable ordering values; the class only carries data.
 */
using PritaRel.Domain.Entities.User;

namespace PritaRel.Application.Results
{
    internal class OrderedResult
    {
        public int? Order { get; set; }
        public int? OrderHelp { get; set; }
        public int? OrderInternal { get; set; }
        public Result Result { get; set; }
    }
}
