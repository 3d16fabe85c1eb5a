namespace PritaRel.Domain.Enums
{
    /// <summary>
    /// Stored as a byte. Unknown also stands for a category open to both sexes and for "no
    /// filter".
    /// </summary>
    public enum Sex : byte
    {
        Unknown = 0,
        Male = 1,
        Female = 2
    }
}
