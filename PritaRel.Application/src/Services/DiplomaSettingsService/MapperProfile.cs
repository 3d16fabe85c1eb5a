/*
 * Registers AutoMapper maps between diploma file records and their content form in both
 * directions, and from stored diploma options to PdfSettings.
 */
using PritaRel.Application.Services.DiplomaSettingsService.Models;
using PritaRel.Domain.Interfaces.Services.InfrastructureServices;
using PritaRel.Shared;
using AutoMapper;

namespace PritaRel.Application.Services.DiplomaSettingsService
{
    class MapperProfile : Profile
    {
        public MapperProfile()
        {
            CreateMap<DiplomaFile, DiplomaFileContent>();
            CreateMap<DiplomaFileContent, DiplomaFile>();
            CreateMap<DiplomaOptions, PdfSettings>();
        }
    }
}
