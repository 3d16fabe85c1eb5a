namespace PritaRel.Application.ScoreTeams
{
	/// <summary>
	/// Models for creating score configuration
	/// </summary>
	public class CreateScoreConfigurationInput
	{
		/// <summary>
		/// Setting value stored as text for the given category class.
		/// </summary>
		public string Value { get; set; }
		public int CategoryClassId { get; set; }
	}

	/// <summary>
	/// Models for updating score configuration
	/// </summary>
	public class UpdateScoreConfigurationInput : CreateScoreConfigurationInput
	{
		/// <summary>
		/// Identifies the existing configuration being updated; the other fields come from the
		/// create model.
		/// </summary>
		public int Id { get; set; }
	}
}
