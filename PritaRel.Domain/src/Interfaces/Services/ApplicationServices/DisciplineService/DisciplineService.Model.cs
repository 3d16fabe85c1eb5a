/*
 * Older input shape for creating a discipline on a given day from category, discipline and phase
 * class ids. It is marked obsolete in favour of CreateDisciplineOptions.
 */
using System;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Enums;

namespace PritaRel.Domain.Interfaces.Services.ApplicationServices.DisciplineService
{
	[Obsolete("use CreateDisciplineOptions")]
	public class DisciplinePrototype
	{
		public int Day { get; set; }
		public int CategoryClassId { get; set; }
		public int DisciplineClassId { get; set; }
		public int PhaseClassId { get; set; }

		public bool IsCombinedEventMember { get; set; }
	}
}
