// Stand-in for Unity.IO.Compression, a port of GZip for Unity: it hands on to System.IO.Compression.
using System.IO;

namespace Unity.IO.Compression
{
	public enum CompressionMode { Decompress, Compress }

	public class GZipStream : System.IO.Compression.GZipStream
	{
		public GZipStream(Stream stream, CompressionMode mode) : base(stream, (System.IO.Compression.CompressionMode)mode) { }
	}
}
