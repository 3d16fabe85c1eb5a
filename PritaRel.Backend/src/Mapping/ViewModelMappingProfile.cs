/*
 * Registers a single AutoMapper map from ResultDto to its subclass OrderedGroupResultViewModel,
 * which adds GroupOrder.
 */
using PritaRel.Application.Services.ResultService.Models;
using PritaRel.Backend.ViewModels;
using AutoMapper;

namespace PritaRel.Backend.Mapping
{
    public class ViewModelMappingProfile : Profile
    {
        public ViewModelMappingProfile()
        {
            CreateMap<ResultDto,
                OrderedGroupResultViewModel>();
        }
    }
}
