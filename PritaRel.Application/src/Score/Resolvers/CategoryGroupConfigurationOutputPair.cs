/*
 * Holds a category group configuration id alongside its computed total score output.
 */
namespace PritaRel.Application.Score.Resolvers
{
    class CategoryGroupConfigurationOutputPair
    {
        public int CategoryGroupConfigurationId { get; set; }

        public TotalScoreResolverOutput TotalScoreResolverOutput { get; set; }
    }
}
