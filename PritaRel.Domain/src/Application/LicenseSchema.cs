using System;
using System.Collections.Generic;

namespace PritaRel.Domain.Application
{
    /// <summary>
    /// Content of a licence (the JSON inside the stored base64 text): its id, the person it is
    /// registered to, the address, the expiry, the scopes ("sta" statistics, "pho" photo finish)
    /// and the culture the application runs in.
    /// </summary>
    public class LicenseSchema
    {
        public string Id { get; set; }
        public LicenseData Usr { get; set; }
        public string Adr { get; set; }
        public DateTime Exp { get; set; }
        public IEnumerable<string> Sco { get; set; }
        public string Cul { get; set; }

        /// <summary>
        /// Culture name of the licence, e.g. "cs-CZ".
        /// </summary>
        public string GetLicenseCulture()
        {
            return Cul;
        }
    }
}
