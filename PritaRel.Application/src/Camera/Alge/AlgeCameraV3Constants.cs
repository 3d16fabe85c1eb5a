/*
 * File extensions, without a leading dot, for the heat, heat result, meet and heat start list XML
 * files exchanged with the camera.
 */
namespace PritaRel.Application.Camera.Alge
{
    internal static class AlgeCameraV3Constants
    {
        public const string HEAT_FILE_EXT = "heatxml";
        public const string HEAT_RESULT_FILE_EXT = "heatresultxml";
        public const string MEET_FILE_EXT = "meetxml";
        public const string STARTLIST_FILE_EXT = "heatstartlistxml";
    }
}
