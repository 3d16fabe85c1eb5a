/*
 * Empty type used as the type argument of IStringLocalizer<SharedResource>.
 */
namespace PritaRel.Application
{
    internal class SharedResource
    {
        public SharedResource()
        {
        }
    }
}
