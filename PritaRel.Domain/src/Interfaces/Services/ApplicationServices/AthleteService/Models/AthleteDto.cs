using System;
using PritaRel.Domain.Enums;

namespace PritaRel.Domain.Interfaces.Services.ApplicationServices.AthleteService.Models
{
	/// <summary>
	/// An athlete with the club it belongs to; IsRegistered marks athletes of the federation
	/// database.
	/// </summary>
	public class AthleteDto
	{
		public int Id { get; set; }

		public long Ean { get; set; }

		public string FirstName { get; set; }

		public string LastName { get; set; }

		public DateTime? BirthDate { get; set; }

		public Sex Sex { get; set; }

		public int ClubId { get; set; }

		public string ClubAbbreviation { get; set; }

		public string ClubTitle { get; set; }

		public bool IsRegistered { get; set; }

		public bool TransferDeleted { get; set; }

		public int? ClubNumberHost { get; set; }

		public bool IsGuest { get; set; }
	}

	/// <summary>
	/// A new athlete; the club is given separately.
	/// </summary>
	public class CreateAthleteInput
	{
		public string FirstName { get; set; }

		public string LastName { get; set; }

		public DateTime? BirthDate { get; set; }

		public Sex Sex { get; set; }

		public string Country { get; set; }
	}
}
