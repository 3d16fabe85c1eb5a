/*
 * Holds a single settable string in an object that is created empty and filled in afterwards.
 */
using PritaRel.Backend.Misc;
using PritaRel.Application.Interfaces;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Routing;
using MoreLinq;
using PritaRel.Domain.ApplicationSpecific;

namespace PritaRel.Backend.Controllers
{
    public class LicenseData
    {
        #region Fields
        #endregion

        #region Properties
        /// <summary>
        /// Stays null until assigned, and nothing here checks its content or length.
        /// </summary>
        public string Data { get; set; }
        #endregion

        #region Constructors
        public LicenseData()
        {

        }
        #endregion
    }
}
