/*
 * Loads an image file with ImageSharp and hands ownership of it to the returned IImage wrapper.
 */
using PritaRel.Domain.Interfaces;

namespace PritaRel.Infrastructure.Imaging
{
    internal class ImageFactory : IImageFactory, ITransientDependency
    {
        public IImage CreateFrom(string path)
        {
            var image = SixLabors.ImageSharp.Image.Load(path);

            return new Image(image);
        }
    }
}
