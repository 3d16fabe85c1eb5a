namespace PritaRel.Domain.Interfaces
{
    /// <summary>
    /// Loads images from files; the caller disposes the image.
    /// </summary>
    public interface IImageFactory
    {
        IImage CreateFrom(string path);
    }
}
