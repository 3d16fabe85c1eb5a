/*
 * Transfer shapes for clubs. ClubDto reads a stored club with its season, number and optional
 * external id. CreateClubInput carries only the fields a caller supplies when creating a club.
 */
namespace PritaRel.Domain.Interfaces.Services.ApplicationServices.AthleteService.Models
{
	public class ClubDto
	{
		public int Id { get; set; }
		public int? ExternalDatabaseId { get; set; }

		public int Season { get; set; }

		public int Number { get; set; }

		public string Abbreviation { get; set; }

		public string Title { get; set; }

		public string Country { get; set; }
	}

	public class CreateClubInput
	{
		public int? ExternalDatabaseId { get; set; }

		public string Abbreviation { get; set; }

		public string Title { get; set; }

		public string Country { get; set; }
	}
}
