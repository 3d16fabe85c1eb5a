/*
 * Registers the score resolvers with Autofac, each keyed by a ScoreResolverType value so that
 * callers can pick an implementation by type at runtime. Every type has an IScoreResolver
 * registration; only SlovakChildCompetitions has a total resolver of its own.
 */
using System.Reflection;
using PritaRel.Application.Score.Resolvers;
using PritaRel.Domain.Interfaces;
using Autofac;
using JetBrains.Annotations;

namespace PritaRel.Application.Score
{
    [UsedImplicitly]
    internal class Module : Autofac.Module
    {
        protected override void Load (ContainerBuilder builder)
        {
            // Individual score resolvers
            builder.RegisterType<CombinedEventsScoreResolver>().Keyed<IScoreResolver>(Domain.Score.ScoreResolverType.CombinedEvents);
            // The CombinedEvents total resolver is registered under three keys: CombinedEvents and
            // both ParticipantCounts types (below). So those three types all produce totals the
            // same way and differ only in per-result scoring.
            builder.RegisterType<CombinedEventsTotalScoreResolver>().Keyed<ITotalScoreResolver>(Domain.Score.ScoreResolverType.CombinedEvents);
            builder.RegisterType<SlovakChildCompetitionsScoreResolver>().Keyed<IScoreResolver>(Domain.Score.ScoreResolverType.SlovakChildCompetitions);
            builder.RegisterType<SlovakChildCompetitionsTotalScoreResolver>().Keyed<ITotalScoreResolver>(Domain.Score.ScoreResolverType.SlovakChildCompetitions);
            builder.RegisterType<ParticipantCountsAscendingScoreResolver>().Keyed<IScoreResolver>(Domain.Score.ScoreResolverType.ParticipantCountsAscending);
            builder.RegisterType<ParticipantCountsDescendingScoreResolver>().Keyed<IScoreResolver>(Domain.Score.ScoreResolverType.ParticipantCountsDescending);
            builder.RegisterType<CombinedEventsTotalScoreResolver>().Keyed<ITotalScoreResolver>(Domain.Score.ScoreResolverType.ParticipantCountsAscending);
            builder.RegisterType<CombinedEventsTotalScoreResolver>().Keyed<ITotalScoreResolver>(Domain.Score.ScoreResolverType.ParticipantCountsDescending);
        }
    }
}
