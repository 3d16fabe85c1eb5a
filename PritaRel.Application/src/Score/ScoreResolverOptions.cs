/*
 * Holds two flags that configure score resolution; both default to false.
 */
namespace PritaRel.Application.Score
{
    internal class ScoreResolverOptions
    {
        public bool RequireFullDisciplineInput { get; set; }

        public bool IncludeInvalidResults { get; set; }
    }
}
