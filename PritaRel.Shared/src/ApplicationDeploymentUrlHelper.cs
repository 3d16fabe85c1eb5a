namespace PritaRel.Shared
{
    /// <summary>
    /// Addresses of the update packages for a build's target; test builds have their own channel.
    /// </summary>
    public class ApplicationDeploymentUrlHelper
    {
        private const string UpdateBaseUrl = "http://update.vendor.example/PritaRelUpdate/";

        private readonly ApplicationBuildInfo _buildInfo;

        public ApplicationDeploymentUrlHelper(ApplicationBuildInfo buildInfo)
        {
            _buildInfo = buildInfo;
        }

        /// <summary>
        /// A text file holding only the latest version number.
        /// </summary>
        public string GetLatestVersionPackageAddress()
        {
            return $"{GetChannelAddress()}version.txt";
        }

        public string GetLatestMsiPackageAddress()
        {
            return $"{GetChannelAddress()}PritaRel.msi";
        }

        private string GetChannelAddress()
        {
            return $"{UpdateBaseUrl}{_buildInfo.Target}{(_buildInfo.Test ? "-test" : string.Empty)}/";
        }
    }
}
