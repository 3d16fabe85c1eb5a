/*
 * A file to upload: its raw bytes and its file name.
 */
namespace PritaRel.Domain.Interfaces.Services.InfrastructureServices
{
	public class PostFileInput
	{
		public byte[] Content { get; set; }
		public string FileName { get; set; }
	}
}
