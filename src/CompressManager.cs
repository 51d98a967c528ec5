/*
 * Singleton front for compression. Init binds it to an LZ4Compress, the only kind GetCompressKind
 * returns, and every call is forwarded to that implementation. The Compress, Decompress and
 * DecompressCheck wrappers return false or null, or end at once, when no implementation is bound.
 * DataReadAndDeCompress and its Test twin call straight through.
 */
using System.Collections;
using UnityEngine;

public class CompressManager : Singleton<CompressManager>
{
	private CompressBase mCompressBase;

	private LZ4Compress mLZ4Compress;

	public CompressBase GetCompressBase
	{
		get
		{
			return mCompressBase;
		}
	}

	public float GetDecompressProgress
	{
		get
		{
			// Forwards the bound implementation's finished-entry ratio, or 0 when none is bound.
			return mCompressBase != null ? mCompressBase.GetDecompressProgress : 0;
		}
	}

	/// <summary>
	/// True when no implementation is bound, so the wrappers bail out.
	/// </summary>
	bool CheckCompressBase
	{
		get
		{
			return mCompressBase == null;
		}
	}

	public eCompressKind GetCompressKind
	{
		get
		{
			return eCompressKind.LZ4;
		}
	}

	protected override void Init()
	{
		switch (GetCompressKind)
		{
			case eCompressKind.LZ4:
				{
					// Reuses the LZ4Compress already made if Init runs again.
					if (mLZ4Compress == null)
					{
						mLZ4Compress = new LZ4Compress();
					}
					mCompressBase = mLZ4Compress;
				}
				break;
			default:
				Debug.LogError("CompressKind Not Set!!");
				mCompressBase = null;
				break;
		}
	}

	public IEnumerator DataReadAndDeCompress(byte[] downloadData)
	{
		// Yields the inner enumerator, so whichever scheduler runs this one runs that enumerator
		// to completion first.
		yield return mCompressBase.DataReadAndDeCompress(downloadData);
	}

	public void DataReadAndDeCompressTest(byte[] downloadData, string savePath)
	{
		mCompressBase.DataReadAndDeCompressTest(downloadData, savePath);
	}

	#region CompressBase
	/// <summary>
	/// 압축함수
	/// </summary>
	/// <param name="openFilePath">압축할 파일 경로</param>
	/// <param name="saveFilePath">저장할 파일 경로</param>
	public bool Compress(string openFilePath, string saveFilePath)
	{
		if (CheckCompressBase)
		{
			return false;
		}

		return mCompressBase.Compress(openFilePath, saveFilePath);
	}

	/// <summary>
	/// 테스트 압축 및 압축풀기
	/// </summary>
	public bool Compress(byte[] data, string saveFilePath)
	{
		if (CheckCompressBase)
		{
			return false;
		}

		return mCompressBase.Compress(data, saveFilePath);
	}

	/// <summary>
	/// 테스트 압축 및 압축풀기
	/// </summary>
	public byte[] Decompress(byte[] data)
	{
		if (CheckCompressBase)
		{
			return null;
		}

		// Exceptions from the implementation pass through; only a missing implementation yields
		// null.
		return mCompressBase.Decompress(data);
	}

	/// <summary>
	/// 파일 바로 저장
	/// </summary>
	public IEnumerator Decompress(byte[] data, string saveFilePath)
	{
		if (CheckCompressBase)
		{
			yield break;
		}

		// Decompresses across frames, since LZ4Compress yields once per chunk written.
		yield return mCompressBase.Decompress(data, saveFilePath);
	}

	/// <summary>
	/// 파일 바로 저장
	/// </summary>
	public IEnumerator Decompress(string openFilePath, string saveFilePath)
	{
		if (CheckCompressBase)
		{
			yield break;
		}

		yield return mCompressBase.Decompress(openFilePath, saveFilePath);
	}

	/// <summary>
	/// 파일 체크심
	/// </summary>
	public bool DecompressCheck(byte[] data, string saveFilePath)
	{
		if (CheckCompressBase)
		{
			return false;
		}

		return mCompressBase.DecompressCheck(data, saveFilePath);
	}
	#endregion
}
