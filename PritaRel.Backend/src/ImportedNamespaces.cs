// Namespaces the controllers import (RacesController, LicenseData, CreateRegistrationsData) but use nothing from. They are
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

namespace PritaRel.Domain.Interfaces.Repositories.Masterdata
{
}

namespace PritaRel.Domain.Interfaces.Repositories.User
{
}

namespace PritaRel.Domain.Interfaces.Services.ApplicationServices.AgeGroupService
{
}

namespace PritaRel.Domain.Interfaces.Services.ApplicationServices.FileUpload
{
}

namespace PritaRel.Domain.Interfaces.Services.ApplicationServices.GroupService.Models
{
}
