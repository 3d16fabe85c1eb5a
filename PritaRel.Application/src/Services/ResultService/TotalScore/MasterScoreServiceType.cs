/*
 * Internal enum naming two kinds of master score service: default and unconstrained.
 */
namespace PritaRel.Application.Services.ResultService.TotalScore
{
    internal enum MasterScoreServiceType
    {
        Default,
        Unconstrained
    }
}
