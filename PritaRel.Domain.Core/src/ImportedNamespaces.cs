// Namespaces CreateParticipantInputOutput imports but uses nothing from. They are declared here, empty, so
// those imports resolve.
namespace PritaRel.Domain.Interfaces.Services.ApplicationServices.ParticipantSearchService
{
}

namespace PritaRel.Domain.Interfaces.Services.DomainServices.RaceStartsDomainService
{
}

namespace PritaRel.Shared.Model
{
}
