using System.Collections.Generic;

namespace PritaRel.Application.ScoreTeams
{
	/// <summary>
	/// Models for creating total score category group configuration
	/// </summary>
	public class CreateTotalScoreCategoryGroupInput
	{
		/// <summary>
		/// Category classes whose team points are summed together into one group standing.
		/// </summary>
		public IEnumerable<int> CategoryClassIds { get; set; }
	}

	/// <summary>
	/// Models for updating total score category group configuration
	/// </summary>
	public class UpdateTotalScoreCategoryGroupInput : CreateTotalScoreCategoryGroupInput
	{
		/// <summary>
		/// Identifies the existing group being replaced.
		/// </summary>
		public int Id { get; set; }
	}
}
