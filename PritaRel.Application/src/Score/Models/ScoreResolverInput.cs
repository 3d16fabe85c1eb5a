using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Enums;
using PritaRel.Domain.Score;
using System.Collections.Generic;

namespace PritaRel.Application.Score.Models
{
	/// <summary>
	/// Result inforamcije potrebne za izracunavanje ScoreResolver-a
	/// </summary>
	internal class ScoreResolverResultInput
	{
		/// <summary>
		/// Raw best performance for the result, separate from the score points derived from it.
		/// </summary>
		public decimal BestResult { get; set; }
		public bool OutOfCompetition { get; set; }
		/// <summary>
		/// Null when no score has been assigned to this result.
		/// </summary>
		public decimal? Score { get; set; }
	}

	/// <summary>
	/// Discipline informacije potrebne za izracunavanje ScoreResolver-a
	/// </summary>
	internal class ScoreResolverDisciplineInput
	{
		public bool IsCombinedEventsMember { get; set; }
		public int DisciplineClassId { get; set; }
		public DisciplineType DisciplineType { get; set; }
		/// <summary>
		/// Nullable because not every discipline has a track length.
		/// </summary>
		public int? TrackLength { get; set; }
		public int CategoryClassId { get; set; }
		public Sex Sex { get; set; }
		/// <summary>
		/// Results of this discipline that the score resolver works over.
		/// </summary>
		public IEnumerable<ScoreResolverResultInput> Results { get; set; }
	}

	/// <summary>
	/// Informacije o ScoreResolver-u
	/// </summary>
	public class ScoreResolverInfo
	{
		public string Description { get; set; }
		public ScoreResolverType ResolverType { get; set; }
	}
}
