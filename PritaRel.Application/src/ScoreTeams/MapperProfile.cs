/*
 * Registers AutoMapper maps from score configuration and total score category group entities to
 * their DTOs; for a group, the DTO's CategoryClasses is filled with each link entry's
 * CategoryClass, not with the link entries themselves.
 */
using PritaRel.Application.ScoreTeams.Models;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Mapping;
using AutoMapper;
using System.Linq;

namespace PritaRel.Application.ScoreTeams
{
	public class MapperProfile : Profile
	{
		public MapperProfile()
		{
			CreateMap<ScoreConfiguration, ScoreConfigurationDto>()
				.ForMember(x => x.CategoryClass, opt => opt.MapFrom(scoreConfiguration => scoreConfiguration.CategoryClass));

			// total score category group
			CreateMap<TotalScoreCategoryGroup, TotalScoreCategoryGroupDto>()
				.ForMember(x => x.CategoryClasses, opt => opt.MapFrom(totalScoreCategoryGroup => totalScoreCategoryGroup.CategoryClasses.Select(x => x.CategoryClass)));
		}
	}
}
