/*
 * Lane kind of a Track; Straight, value 0, is the default.
 */
namespace PritaRel.Domain.Entities.User
{
    public enum TrackType
    {
        Straight = 0,
        Curved = 1
    }
}
