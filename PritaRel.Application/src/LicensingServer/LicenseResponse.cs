/*
 * Carries a licence check result: a numeric and a textual state, plus error descriptions flagged
 * by HasErrorDescriptions.
 */
using System.Collections.Generic;

namespace PritaRel.Application.LicensingServer
{
    public class LicenseResponse
    {
        public int StateCode { get; set; }

        public string State { get; set; }

        public bool HasErrorDescriptions { get; set; }

        public IEnumerable<string> ErrorDescriptions { get; set; }
    }
}
