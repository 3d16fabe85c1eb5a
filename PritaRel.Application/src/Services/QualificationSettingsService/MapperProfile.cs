/*
 * Defines the AutoMapper maps between qualification settings, their definitions, the technical and
 * run DTOs, and the create inputs. A settings entity's QualificationDefinitions fill the DTO's
 * Definitions. Every map that involves a technical definition ignores Performance. The DTO holds
 * that value as text, while the entity holds a nullable value that the service converts using the
 * discipline class and the camera setting.
 */
using PritaRel.Application.Services.QualificationSettingsService.Model;
using PritaRel.Domain.Entities.User;
using AutoMapper;

namespace PritaRel.Application.Services.QualificationSettingsService
{
    internal class MapperProfile : Profile
    {
        public MapperProfile()
        {
            CreateMap<QualificationSettings, TechnicalQualificationSettingsDto>()
                .ForMember(x => x.Definitions, opt => opt.MapFrom(x => x.QualificationDefinitions));

            CreateMap<QualificationSettings, RunQualificationSettingsDto>()
                .ForMember(x => x.Definitions, opt => opt.MapFrom(x => x.QualificationDefinitions));

            CreateMap<QualificationDefinition, TechnicalQualificationDefinitionDto>()
                .ForMember(x => x.Performance, opt => opt.Ignore());

            CreateMap<TechnicalQualificationDefinitionDto, QualificationDefinition>()
                .ForMember(x => x.Performance, opt => opt.Ignore());

            CreateMap<QualificationDefinition, RunQualificationDefinitionDto>();

            CreateMap<RunQualificationDefinitionDto, QualificationDefinition>();

            CreateMap<CreateTechnicalQualificationDefinitionInput, QualificationDefinition>()
                .ForMember(x => x.Performance, opt => opt.Ignore());

            CreateMap<CreateRunQualificationDefinitionInput, QualificationDefinition>();
        }
    }
}
