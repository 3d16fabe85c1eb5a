using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.AthleteService.Models;
using AutoMapper;

namespace PritaRel.Domain.Mapping
{
    /// <summary>
    /// AutoMapper profile whose constructor registers no mappings.
    /// </summary>
    internal class AthleteProfile : Profile
    {
        public AthleteProfile()
        {
        }
    }
}
