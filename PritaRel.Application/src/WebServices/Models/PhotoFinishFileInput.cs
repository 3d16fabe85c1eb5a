/*
 * Holds a photo finish file as its file name and raw byte content.
 */
namespace PritaRel.Application.WebServices.Models
{
    internal class PhotoFinishFileInput
    {
        public string FileName { get; set; }

        public byte[] Bytes { get; set; }
    }
}
