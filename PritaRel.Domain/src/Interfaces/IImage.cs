using System;
using System.IO;

// Declared in the root namespace, not in PritaRel.Domain.Interfaces: the implementation imports
// SixLabors.ImageSharp as well, whose own IImage would make the name ambiguous there.
namespace PritaRel
{
    /// <summary>
    /// An image loaded in memory. Resize and Crop change it in place.
    /// </summary>
    public interface IImage : IDisposable
    {
        int Width { get; }
        int Height { get; }

        void Resize(int width, int height);

        void Crop(int width, int height);

        void SaveAsJpeg(Stream stream, int quality = 75);
    }
}
