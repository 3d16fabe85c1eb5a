using System.Collections.Generic;
using PritaRel.Domain.Common;
using PritaRel.Domain.Entities;
using PritaRel.Domain.Entities.User;
using PritaRel.Domain.Utils;
using PritaRel.Domain.Values;
using PritaRel.Shared.Extensions;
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
			Assert.Equal(65430m, ResultConverter.ConvertTo("1:05,43", MiddleDistance, true));
			Assert.Equal("10.24", ResultConverter.ConvertFrom(10234m, Sprint, true));
			Assert.Equal("10.3", ResultConverter.ConvertFrom(10234m, Sprint, false));
			Assert.Equal("1:05.43", ResultConverter.ConvertFrom(65430m, MiddleDistance, true));
			Assert.Equal("10.234", ResultConverter.ConvertFromAccurate(10234m, Sprint));
		}

		[Fact]
		public void ResultConverter_MeasuredDisciplineKeepsTheNumberAndRefusesText()
		{
			Assert.Equal(7.45m, ResultConverter.ConvertTo("7,45", LongJump, false));
			Assert.Equal("7.45", ResultConverter.ConvertFrom(7.459m, LongJump, false));
			Assert.Null(ResultConverter.ConvertTo("abc", LongJump, false));
			Assert.Null(ResultConverter.ConvertTo("x.y", Sprint, true));
			Assert.Null(ResultConverter.ConvertTo("  ", Sprint, true));
		}

		[Fact]
		public void QualifyValueObject_MarksATieAndKeepsThePhase()
		{
			var tie = new QualifyValueObject(new QualifyValueObject("qA"), true);
			Assert.Equal("qA*", tie.GetValue());
			Assert.Equal("qA", new QualifyValueObject(tie, false).GetValue());
			Assert.True(QualifyValueObject.IsNullOrEmpty(null));
			Assert.True(QualifyValueObject.IsNullOrEmpty(new QualifyValueObject("")));
			Assert.False(QualifyValueObject.IsNullOrEmpty(new QualifyValueObject("Q")));
		}

		[Fact]
		public void ClubAbbreviationGenerator_StartsAndIncrements()
		{
			Assert.Equal("AK0001", ClubAbbreviationGenerator.GenerateOrIncrement(null));
			Assert.Equal("AK0042", ClubAbbreviationGenerator.GenerateOrIncrement("AK0041"));
			Assert.Matches(ClubAbbreviationGenerator.Pattern, "AK0042");
			Assert.DoesNotMatch(ClubAbbreviationGenerator.Pattern, "SKP");
		}

		[Fact]
		public void GetLastByOrder_TakesTheHighestLeg()
		{
			var legs = new List<RegistrationParticipant>
			{
				new RegistrationParticipant { ParticipantId = 4, Order = 4 },
				new RegistrationParticipant { ParticipantId = 1, Order = 1 },
				new RegistrationParticipant { ParticipantId = 2, Order = 2 },
			};
			Assert.Equal(4, legs.GetLastByOrder().ParticipantId);
		}

		[Fact]
		public void RemoveDiacritics_FoldsToAscii()
		{
			Assert.Equal("Zlutoucky kun Lodz", "Žluťoučký kůň Łódź".RemoveDiacritics());
		}
	}
}
