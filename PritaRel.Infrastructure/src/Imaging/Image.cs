/*
 * Wraps an ImageSharp RGBA image behind IImage, offering size queries, in-place resize and crop,
 * and saving to a path or to a stream as PNG or JPEG. The wrapper owns the image it receives and
 * disposes it with itself. Every edit mutates that same image, so later saves reflect earlier
 * edits.
 */
using PritaRel.Domain.Interfaces;
using System.IO;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;
using SixLabors.ImageSharp.Formats.Jpeg;

namespace PritaRel.Infrastructure.Imaging
{
    class Image : IImage
    {
        private readonly Image<Rgba32> _image;

        public int Width => _image.Width;

        public int Height => _image.Height;

        public Image(Image<Rgba32> image)
        {
            _image = image;
        }

        public void Dispose()
        {
            _image?.Dispose();
        }

        public void Resize(int width, int height)
        {
            _image.Mutate(x => x.Resize(width, height));
        }

        /// <summary>
        /// Keeps the region of the given size taken from the top-left corner.
        /// </summary>
        public void Crop(int width, int height)
        {
            _image.Mutate(x => x.Crop(width, height));
        }

        public void Save(string path)
        {
            _image.Save(path);
        }

        public void SaveAsPng(Stream stream)
        {
            _image.SaveAsPng(stream);
        }

        /// <summary>
        /// The quality value, 75 when omitted, goes straight to the JPEG encoder.
        /// </summary>
        public void SaveAsJpeg(Stream stream, int quality = 75)
        {
            var encoder = new JpegEncoder
            {
                Quality = quality
            };

            _image.SaveAsJpeg(stream, encoder);
        }
    }
}
