/*
 * Carries a report string plus named parameter values as key-value pairs.
 */
using System.Collections.Generic;

namespace PritaRel.Backend
{
    public class RenderReportOptions
    {
        public string Report { get; set; }
        public IEnumerable<KeyValuePair<string, object>> Parameters { get; set; }
    }
}
