/*
 * Attribute for classes that carries one fixed description string, given once in the constructor
 * and read back through Description.
 */
using PritaRel.Domain.Entities.User;
using JetBrains.Annotations;

namespace PritaRel.Application.Score
{
    [UsedImplicitly]
    [System.AttributeUsage(System.AttributeTargets.Class)]
    internal class ScoreResolverDescriptionAttribute : System.Attribute
    {
        public string Description { get; }

        public ScoreResolverDescriptionAttribute (string description)
        {
            Description = description;
        }
    }
}
