/*
 * Bundles four settable properties into one object: a fast-registration input, a participant, a
 * flag for whether that participant is new, and an untyped payload.
 */
using Microsoft.Extensions.Logging;


using PritaRel.Domain.Database.Application;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Exceptions;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.ParticipantSearchService;
using PritaRel.Domain.Interfaces.Services.DomainServices;
using PritaRel.Domain.Interfaces.Services.DomainServices.RaceStartsDomainService;
using PritaRel.Shared.Model;

namespace PritaRel.Domain.Core.Services
{
    internal class CreateParticipantInputOutput
    {
        public CreateRegistrationFastInput Input { get; set; }

        public Participant Participant { get; set; }

        public bool IsNewParticipant { get; set; }

        /// <summary>
        /// Typed as object, so a reader must cast it to whatever type its producer stored.
        /// </summary>
        public object Payload { get; set; }
    }
}
