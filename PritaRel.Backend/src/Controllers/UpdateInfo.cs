/*
 * Plain data holder with an update flag, a version string and a URL string.
 */
namespace PritaRel.Backend.Controllers
{
    class UpdateInfo
    {
        public bool HasUpdate { get; set; }

        public string NewVersion { get; set; }

        public string UpdateUrl { get; set; }
    }
}
