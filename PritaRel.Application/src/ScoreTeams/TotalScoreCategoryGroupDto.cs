using System.Collections.Generic;

using PritaRel.Domain.Models;

namespace PritaRel.Application.ScoreTeams
{
	/// <summary>
	/// View model za total score kategorijske grupe
	/// </summary>
	public class TotalScoreCategoryGroupDto
	{
		public int Id { get; set; }
		/// <summary>
		/// Each class in a result's category is matched to the first group listing it.
		/// </summary>
		public IEnumerable<CategoryClassDto> CategoryClasses { get; set; }
	}
}
