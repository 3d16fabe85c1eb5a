/*
 * An AutoMapper profile that maps CSV registration import rows onto Athlete entities, leaving the
 * Club member unset.
 */
using PritaRel.Application.Results;
using PritaRel.Application.Services;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Utils;
using AutoMapper;

namespace PritaRel.Application.Mapping
{
    internal class CsvMapperProfile : Profile
    {
        public CsvMapperProfile()
        {
            // Club is ignored, so this map never writes it.
            CreateMap<RegistrationCsvImport, Athlete>()
                .ForMember(x => x.Club, opt => { opt.Ignore(); });
        }
    }
}
