/*
 * Links one result to its discipline so later grouping can read both.
 */
namespace PritaRel.Application.Score.Resolvers
{
    class DisciplineResultPair
    {
        public TotalScoreResolverDiscipline Discipline { get; set; }

        public TotalScoreResolverResult Result { get; set; }
    }
}
