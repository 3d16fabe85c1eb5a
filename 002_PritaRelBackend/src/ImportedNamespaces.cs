// Namespaces the controllers import (RacesController, LicenseData) but use nothing from. They are
// declared here, empty, so those imports resolve.
namespace PritaRel.Backend.Misc
{
}

namespace PritaRel.Backend.Common.Helpers.Group
{
}

namespace PritaRel.WebApi.Common.Filters.Transaction
{
}

namespace PritaRel.Domain.Entities.Masterdata
{
}

namespace PritaRel.Domain.ApplicationSpecific
{
}
