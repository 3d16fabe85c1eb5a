/*
 * Registers one-way AutoMapper maps from a trial to its DTO and from a trials DTO to the update
 * DTO.
 */
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Models;
using AutoMapper;

namespace PritaRel.Domain.Core.Common
{
    internal class DtoMapperProfile : Profile
    {
        public DtoMapperProfile()
        {
            CreateMap<Trial, TrialDto>();
            CreateMap<TrialsDto, TrialsUpdateDto>();
        }
    }
}
