using System;
using PritaRel.Domain.Models;

namespace PritaRel.Application.WebServices.Models
{
    /// <summary>
    /// Represents status of a race on server when importing
    /// </summary>
    public class RaceStatus
    {
        public Guid Guid { get; set; }
        
        /// <summary>
        /// Null when the server has no send time for the race.
        /// </summary>
        public DateTime? LastSendTime { get; set; }
        
        public bool ResultsReceived { get; set; }
        
        public bool PhotoFinishReceived { get; set; }
    }
}
