namespace PritaRel.Domain.Application.Options
{
    /// <summary>
    /// Provider of the user database: CE for the local file database, MSSQL for SQL Server.
    /// </summary>
    public enum DatabaseOption
    {
        CE,
        MSSQL
    }
}
