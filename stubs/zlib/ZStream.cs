// Stands in for zlib.net (ComponentAce.Compression.Libs.zlib): the zlib stream state and the
// streams built on it, handed on to System.IO.Compression (zlib format).
using System;
using System.IO;
using System.IO.Compression;

namespace ComponentAce.Compression.Libs.zlib
{
	public class ZStreamException : IOException
	{
		public ZStreamException(string message) : base(message)
		{
		}
	}

	/// <summary>
	/// Inflate state: the input given between inflateInit and the first inflate is the whole
	/// compressed stream; each inflate hands out as much of it as avail_out takes.
	/// </summary>
	public class ZStream
	{
		private const int Z_OK = 0;
		private const int Z_STREAM_END = 1;
		private const int Z_DATA_ERROR = -3;

		public byte[] next_in;
		public int next_in_index;
		public int avail_in;
		public byte[] next_out;
		public int next_out_index;
		public int avail_out;
		public long total_out;
		public string msg;

		private byte[] m_Inflated;

		public int inflateInit()
		{
			m_Inflated = null;
			total_out = 0;
			msg = null;
			return Z_OK;
		}

		public int inflate(int flush)
		{
			if (m_Inflated == null)
			{
				try
				{
					using (MemoryStream _Input = new MemoryStream(next_in, next_in_index, avail_in))
					using (ZLibStream _Zlib = new ZLibStream(_Input, CompressionMode.Decompress))
					using (MemoryStream _Output = new MemoryStream())
					{
						_Zlib.CopyTo(_Output);
						m_Inflated = _Output.ToArray();
					}
				}
				catch (InvalidDataException e)
				{
					msg = e.Message;
					return Z_DATA_ERROR;
				}
				next_in_index += avail_in;
				avail_in = 0;
			}

			int _Count = (int)Math.Min(avail_out, m_Inflated.Length - total_out);
			Array.Copy(m_Inflated, total_out, next_out, next_out_index, _Count);
			next_out_index += _Count;
			avail_out -= _Count;
			total_out += _Count;
			return total_out == m_Inflated.Length ? Z_STREAM_END : Z_OK;
		}

		public int inflateEnd()
		{
			m_Inflated = null;
			return Z_OK;
		}

		public void free()
		{
			next_in = null;
			next_out = null;
			msg = null;
		}
	}

	/// <summary>
	/// Compresses what is written at the given level, or, made without a level, decompresses it;
	/// the result goes to the output stream, which closing this one closes too.
	/// </summary>
	public class ZOutputStream : Stream
	{
		private readonly Stream m_Output;
		private readonly ZLibStream m_Deflater;
		private readonly MemoryStream m_Compressed;

		public ZOutputStream(Stream output)
		{
			m_Output = output;
			m_Compressed = new MemoryStream();
		}

		public ZOutputStream(Stream output, int level)
		{
			m_Output = output;
			CompressionLevel _Level = level == 0 ? CompressionLevel.NoCompression : level < 6 ? CompressionLevel.Fastest : level < 9 ? CompressionLevel.Optimal : CompressionLevel.SmallestSize;
			m_Deflater = new ZLibStream(output, _Level, true);
		}

		public override bool CanRead { get { return false; } }
		public override bool CanSeek { get { return false; } }
		public override bool CanWrite { get { return true; } }
		public override long Length { get { throw new NotSupportedException(); } }

		public override long Position
		{
			get { throw new NotSupportedException(); }
			set { throw new NotSupportedException(); }
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			if (m_Deflater != null)
			{
				m_Deflater.Write(buffer, offset, count);
			}
			else
			{
				m_Compressed.Write(buffer, offset, count);
			}
		}

		public override void Flush()
		{
			if (m_Deflater != null)
			{
				m_Deflater.Flush();
			}
			m_Output.Flush();
		}

		/// <summary>
		/// Writes out the rest: the end of the compressed stream, or all that the written data
		/// inflates to.
		/// </summary>
		internal void finish()
		{
			if (m_Deflater != null)
			{
				m_Deflater.Dispose();
			}
			else if (m_Compressed.Length > 0)
			{
				m_Compressed.Position = 0;
				using (ZLibStream _Inflater = new ZLibStream(m_Compressed, CompressionMode.Decompress, true))
				{
					try
					{
						_Inflater.CopyTo(m_Output);
					}
					catch (InvalidDataException e)
					{
						throw new ZStreamException("inflating: " + e.Message);
					}
				}
				m_Compressed.SetLength(0);
			}
			m_Output.Flush();
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			throw new NotSupportedException();
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			throw new NotSupportedException();
		}

		public override void SetLength(long value)
		{
			throw new NotSupportedException();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					finish();
				}
				finally
				{
					m_Output.Dispose();
				}
			}
			base.Dispose(disposing);
		}
	}
}

namespace ComponentAce.Compression.ZLib
{
	/// <summary>
	/// Decompresses a zlib stream written to it in sections into the output stream.
	/// </summary>
	public class ZSectionDecomp
	{
		private readonly ComponentAce.Compression.Libs.zlib.ZOutputStream m_Stream;

		public ZSectionDecomp(int bufferSize, Stream output)
		{
			m_Stream = new ComponentAce.Compression.Libs.zlib.ZOutputStream(new BufferedStream(output, bufferSize));
		}

		public void Write(byte[] buffer, int offset, int count)
		{
			m_Stream.Write(buffer, offset, count);
		}

		public void Finish()
		{
			m_Stream.finish();
		}

		public void Close()
		{
			m_Stream.Close();
		}
	}
}
