/*
 * Checks ResultConverter both ways on three discipline classes built in memory. Timed runs are
 * stored in milliseconds and shown through the camera mask or the non-camera mask, while long jump
 * keeps its number unchanged. Unparsable or blank text converts to null.
 */
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Utils;
using Xunit;

namespace PritaRel.Tests.Domain
{
	public class DomainRulesTests
	{
		private static readonly DisciplineClass Sprint = new DisciplineClass { DisciplineType = DisciplineType.Run, Mask = "##.##", MaskWithoutCamera = "##.#" };
		private static readonly DisciplineClass MiddleDistance = new DisciplineClass { DisciplineType = DisciplineType.Run, Mask = "#:##.##", MaskWithoutCamera = "#:##.#" };
		private static readonly DisciplineClass LongJump = new DisciplineClass { DisciplineType = DisciplineType.LongJump, Mask = "#.##", MaskWithoutCamera = "#.##" };

		[Fact]
		public void ResultConverter_TimedDisciplineRoundTripsMillisecondsThroughTheMask()
		{
			Assert.Equal(10230m, ResultConverter.ConvertTo("10.23", Sprint, true));
			// A comma is accepted as the decimal separator: 1 min 05.43 s gives 65 000 + 430 =
			// 65430 ms.
			Assert.Equal(65430m, ResultConverter.ConvertTo("1:05,43", MiddleDistance, true));
			// Display rounds up: 10.234 s becomes 10.24 with the camera mask and 10.3 with the
			// one-decimal mask.
			Assert.Equal("10.24", ResultConverter.ConvertFrom(10234m, Sprint, true));
			Assert.Equal("10.3", ResultConverter.ConvertFrom(10234m, Sprint, false));
			Assert.Equal("1:05.43", ResultConverter.ConvertFrom(65430m, MiddleDistance, true));
			Assert.Equal("10.234", ResultConverter.ConvertFromAccurate(10234m, Sprint));
		}

		[Fact]
		public void ResultConverter_MeasuredDisciplineKeepsTheNumberAndRefusesText()
		{
			Assert.Equal(7.45m, ResultConverter.ConvertTo("7,45", LongJump, false));
			// Measured results are cut down rather than rounded, so 7.459 shows as 7.45.
			Assert.Equal("7.45", ResultConverter.ConvertFrom(7.459m, LongJump, false));
			Assert.Null(ResultConverter.ConvertTo("abc", LongJump, false));
			Assert.Null(ResultConverter.ConvertTo("x.y", Sprint, true));
			Assert.Null(ResultConverter.ConvertTo("  ", Sprint, true));
		}
	}
}
