namespace PritaRel.Domain.Enums
{
    /// <summary>
    /// Timing camera in use. None (0) means no camera: results are hand timed. Each camera
    /// keys its own camera source.
    /// </summary>
    public enum CameraType
    {
        None = 0,
        Alge = 1,
        AlgeV3 = 2,
        Lynx = 3,
        Omega = 4,
        Timetronics = 5
    }
}
