// Stands in for lz4net (LZ4.LZ4Stream): a stream that compresses what is written to it, or
// decompresses what is read from it, handed on to K4os.Compression.LZ4.Streams (LZ4 frame format).
using System.IO;
using K4os.Compression.LZ4;
using K4os.Compression.LZ4.Streams;

namespace LZ4
{
	public enum LZ4StreamMode
	{
		Compress,
		Decompress,
	}

	public class LZ4Stream : Stream
	{
		private readonly Stream m_Stream;

		/// <summary>
		/// Closing this stream closes innerStream too.
		/// </summary>
		public LZ4Stream(Stream innerStream, LZ4StreamMode compressionMode, bool highCompression, int blockSize)
		{
			// This stub reads and writes the standard LZ4 frame format through K4os. lz4net's own
			// LZ4Stream uses a chunked layout of its own, so data written by one does not read
			// with the other.
			if (compressionMode == LZ4StreamMode.Compress)
			{
				LZ4EncoderSettings _Settings = new LZ4EncoderSettings();
				_Settings.BlockSize = blockSize;
				_Settings.CompressionLevel = highCompression ? LZ4Level.L09_HC : LZ4Level.L00_FAST;
				m_Stream = K4os.Compression.LZ4.Streams.LZ4Stream.Encode(innerStream, _Settings);
			}
			else
			{
				m_Stream = K4os.Compression.LZ4.Streams.LZ4Stream.Decode(innerStream);
			}
		}

		public override bool CanRead { get { return m_Stream.CanRead; } }
		public override bool CanSeek { get { return false; } }
		public override bool CanWrite { get { return m_Stream.CanWrite; } }
		public override long Length { get { throw new System.NotSupportedException(); } }

		public override long Position
		{
			get { throw new System.NotSupportedException(); }
			set { throw new System.NotSupportedException(); }
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			return m_Stream.Read(buffer, offset, count);
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			m_Stream.Write(buffer, offset, count);
		}

		public override void Flush()
		{
			m_Stream.Flush();
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			throw new System.NotSupportedException();
		}

		public override void SetLength(long value)
		{
			throw new System.NotSupportedException();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				m_Stream.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
