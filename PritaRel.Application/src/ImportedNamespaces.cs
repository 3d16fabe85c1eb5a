// Namespaces the score resolvers, RegistrationsCopiedHandler, RelayService and QualifyValueConverter import
// but use nothing from. They are declared here, empty, so those imports resolve.
namespace PritaRel.Application.Helpers
{
}

namespace PritaRel.Application.Common
{
}

namespace PritaRel.Application.Common.Mapping
{
}

namespace PritaRel.Application.Services.DelegateService.Models
{
}

namespace PritaRel.Domain.Helpers
{
}

namespace PritaRel.Domain.Extensions
{
}

namespace PritaRel.Domain.EFModels
{
}

namespace PritaRel.Domain.Common.Authentification
{
}

namespace PritaRel.Domain.Services.DomainServices
{
}

namespace PritaRel.Domain.Interfaces.Services.DomainServices.Models
{
}

namespace PritaRel.Shared.Services
{
}

namespace PritaRel.Shared.Validator
{
}
