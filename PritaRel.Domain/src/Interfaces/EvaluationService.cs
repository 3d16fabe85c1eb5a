#region Using directives

using PritaRel.Domain.Entities.User;

#endregion

namespace PritaRel.Domain.Interfaces
{
}
