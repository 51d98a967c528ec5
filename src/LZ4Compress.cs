/*
 * Implements the compression hooks with the LZ4 library's LZ4Stream in 1 MiB blocks, streaming
 * through the inherited mBuffer one chunk of up to 1,000,000 bytes at a time. Compress and
 * DecompressCheck report any exception as false, while Decompress(byte[]) lets exceptions through.
 * The two IEnumerator Decompress overloads write one chunk per frame, so a large file is spread
 * over several frames.
 */
using System.IO;
using LZ4;
using System.Collections;

public class LZ4Compress : CompressBase
{
	const int BLOCK_SIZE = 1024 * 1024;

	/// <summary>
	/// 압축함수
	/// </summary>
	/// <param name="saveFilePath">저장할 파일 경로</param>
	public override bool Compress(byte[] data, string saveFilePath)
	{
		try
		{
			using (MemoryStream mStream = new MemoryStream(data))
			{
				using (FileStream output = File.Create(saveFilePath))
				{
					// Nested usings dispose the LZ4Stream before the FileStream under it, so its
					// remaining output is written before the file closes.
					using (LZ4Stream zipStream = new LZ4Stream(output, LZ4StreamMode.Compress, true, BLOCK_SIZE))
					{
						while (true)
						{
							// A zero-length read means the input is exhausted.
							int length = mStream.Read(mBuffer, 0, mBuffer.Length);
							if (length == 0)
							{
								break;
							}

							zipStream.Write(mBuffer, 0, length);
						}
					}
				}
			}
		}
		catch
		{
			return false;
		}
		return true;
	}

	public override bool Compress(string openFilePath, string saveFilePath)
	{
		try
		{
			using (FileStream finput = File.OpenRead(openFilePath))
			{
				using (FileStream output = File.Create(saveFilePath))
				{
					using (LZ4Stream zipStream = new LZ4Stream(output, LZ4StreamMode.Compress, true, BLOCK_SIZE))
					{
						while (true)
						{
							int length = finput.Read(mBuffer, 0, mBuffer.Length);
							if (length == 0)
							{
								break;
							}

							zipStream.Write(mBuffer, 0, length);
						}
					}
				}
			}
		}
		catch
		{
			return false;
		}
		return true;
	}

	#region Decompress

	public override byte[] Decompress(byte[] data)
	{
		using (MemoryStream mStream = new MemoryStream(data))
		{
			using (MemoryStream output = new MemoryStream())
			{
				using (LZ4Stream zipStream = new LZ4Stream(mStream, LZ4StreamMode.Decompress, true, BLOCK_SIZE))
				{
					while (true)
					{
						int length = zipStream.Read(mBuffer, 0, mBuffer.Length);
						if (length == 0)
						{
							break;
						}

						output.Write(mBuffer, 0, length);
					}

					// Returned inside the usings, which still dispose on return.
					return output.ToArray();
				}
			}
		}
	}

	public override IEnumerator Decompress(string openFilePath, string saveFilePath)
	{
		using (FileStream finput = File.OpenRead(openFilePath))
		{
			using (FileStream output = File.Create(saveFilePath))
			{
				using (LZ4Stream zinput = new LZ4Stream(finput, LZ4StreamMode.Decompress, true, BLOCK_SIZE))
				{
					// D.Log has an empty body, so this logs nothing.
					D.Log(openFilePath);
					while (true)
					{
						int length = zinput.Read(mBuffer, 0, mBuffer.Length);
						if (length == 0)
						{
							// yield break still runs the usings' disposal, which closes the output
							// file.
							yield break;
						}

						output.Write(mBuffer, 0, length);
						// One frame per chunk: each read returns at most 1,000,000 bytes, so
						// 2,500,000 bytes of output need at least three chunks and three frames.
						yield return null;
					}
				}
			}
		}
	}

	public override IEnumerator Decompress(byte[] data, string saveFilePath)
	{
		using (MemoryStream finput = new MemoryStream(data))
		{
			using (FileStream output = File.Create(saveFilePath))
			{
				using (LZ4Stream zinput = new LZ4Stream(finput, LZ4StreamMode.Decompress, true, BLOCK_SIZE))
				{
					while (true)
					{
						int length = zinput.Read(mBuffer, 0, mBuffer.Length);
						if (length == 0)
						{
							yield break;
						}

						output.Write(mBuffer, 0, length);
						yield return null;
					}
				}
			}
		}
	}

	/// <summary>
	/// Synchronous variant used by ReadFileTest. File.Create runs before decompression, so a
	/// failure can leave a partly written file while returning false.
	/// </summary>
	public override bool DecompressCheck(byte[] data, string saveFilePath)
	{
		try
		{
			using (MemoryStream mStream = new MemoryStream(data))
			{
				using (FileStream output = File.Create(saveFilePath))
				{
					using (LZ4Stream zipStream = new LZ4Stream(mStream, LZ4StreamMode.Decompress, true, BLOCK_SIZE))
					{
						while (true)
						{
							int length = zipStream.Read(mBuffer, 0, mBuffer.Length);
							if (length == 0)
							{
								break;
							}

							output.Write(mBuffer, 0, length);
						}
					}
				}
			}
		}
		catch
		{
			return false;
		}
		return true;
	}
	#endregion
}
