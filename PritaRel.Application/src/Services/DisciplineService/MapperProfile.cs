/*
 * Registers AutoMapper maps between the Discipline entity, DisciplineDto and the create and update
 * inputs. Entity-to-entity copying skips every navigation property, so those stay as they are on
 * the target. DTO-to-entity mapping leaves Id, RaceId and MasterDisciplineId untouched, so a DTO
 * cannot move a discipline to another key, race or master. Entity-to-DTO mapping flattens
 * descriptions and other fields from CategoryClass, DisciplineClass and PhaseClass.
 */
using AutoMapper;
using PritaRel.Domain.Entities.User;
using System;
using System.Linq;
using PritaRel.Domain.Interfaces.Services.ApplicationServices.DisciplineService.Model;

namespace PritaRel.Application.Services.DisciplineService
{
	class MapperProfile : Profile
	{
		/// <summary>
		/// IsCombinedEventMember is true whenever MasterDisciplineId is set, whatever else is
		/// loaded. ParticipantsCount counts the Registrations collection as it is loaded on the
		/// entity, so three loaded registrations give 3. The flattened class fields likewise come
		/// from whichever CategoryClass, DisciplineClass and PhaseClass objects are attached when
		/// mapping runs.
		/// </summary>
		public MapperProfile()
		{
			//Discipline to Discipline
			CreateMap<Discipline, Discipline>()
				.ForMember(x => x.Race, opt => opt.Ignore())
				.ForMember(x => x.Registrations, opt => opt.Ignore())
				.ForMember(x => x.PoleVaultDeclaration, opt => opt.Ignore())
				.ForMember(x => x.CategoryClass, opt => opt.Ignore())
				.ForMember(x => x.DisciplineClass, opt => opt.Ignore())
				.ForMember(x => x.PhaseClass, opt => opt.Ignore())
				.ForMember(x => x.MasterDiscipline, opt => opt.Ignore())
				.ForMember(x => x.ChildDisciplines, opt => opt.Ignore());


			//Dto to Dto
			CreateMap<DisciplineDto, DisciplineDto>();

			//Dto to Entity
			CreateMap<DisciplineDto, Discipline>()
				.ForMember(x => x.Id, opt => opt.Ignore())
				.ForMember(x => x.RaceId, opt => opt.Ignore())
				.ForMember(x => x.MasterDisciplineId, opt => opt.Ignore());

			//Entity to Dto
			CreateMap<Discipline, DisciplineDto>()
				.ForMember(x => x.IsCombinedEventMember, opt => opt.MapFrom(x => x.MasterDisciplineId != null))
				.ForMember(x => x.CategoryClassDescription, opt => opt.MapFrom(x => x.CategoryClass.Description))
				.ForMember(x => x.CategoryClassShortDescription, opt => opt.MapFrom(x => x.CategoryClass.ShortDescription))
				.ForMember(x => x.Sex, opt => opt.MapFrom(x => x.CategoryClass.Sex))
				.ForMember(x => x.DisciplineClassDescription, opt => opt.MapFrom(x => x.DisciplineClass.Description))
				.ForMember(x => x.DisciplineClassShortDescription, opt => opt.MapFrom(x => x.DisciplineClass.ShortDescription))
				.ForMember(x => x.DisciplineType, opt => opt.MapFrom(x => x.DisciplineClass.DisciplineType))
				.ForMember(x => x.Sort, opt => opt.MapFrom(x => x.DisciplineClass.Sort))
				.ForMember(x => x.TrackLength, opt => opt.MapFrom(x => x.DisciplineClass.TrackLength))
				.ForMember(x => x.PhaseClassDescription, opt => opt.MapFrom(x => x.PhaseClass.Description))
				.ForMember(x => x.ParticipantsCount, opt => opt.MapFrom(x => x.Registrations.Count));

			//CreateInput to Entity
			CreateMap<CreateDisciplineInput, Discipline>();

			//UpdateInput to Entity
			CreateMap<UpdateDisciplineInput, Discipline>();

		}
	}
}
