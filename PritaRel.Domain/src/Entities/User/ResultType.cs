namespace PritaRel.Domain.Entities.User
{
    /// <summary>
    /// Kind of a result. Only Ok carries a valid mark that is ranked; the others are statuses
    /// without a mark. Stored as int (Results.ResultType, default 0). Results are ordered by this
    /// value, so the statuses follow the valid results. The names are matched, case-insensitively,
    /// against imported result text (ResultImportService).
    /// </summary>
    public enum ResultType
    {
        Ok = 0,
        DidNotFinish = 1,
        DidNotStart = 2,
        Disqualified = 3,
        BestTime = 4
    }
}
