/*
 * Season of a race or of a hurdle height; Outdoor, value 0, is the default.
 */
namespace PritaRel.Domain.Entities.User
{
    public enum SeasonType
    {
        Outdoor = 0,
        Indoor = 1
    }
}
