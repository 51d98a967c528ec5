/*
 * Unpacks a downloaded bundle. Header bytes gather in a fixed buffer until ZPackHeader.ReadInfos
 * can parse the entry table. Each entry's compressed bytes then collect in a MemoryStream and go
 * to the subclass's Decompress, which writes one file per entry under SavePath. The coroutine path
 * chains ReadInfo and ReadFile through CoroutineMgr, while the Test path runs them synchronously
 * and throws on a failed entry. Clear resets the shared counters after each bundle.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public abstract class CompressBase
{
	/// <summary>
	/// The whole entry table must fit in these 4096 bytes; ReadInfo throws once the buffer is full
	/// and parsing still fails.
	/// </summary>
	protected byte[] mHeadInfoBuffer = new byte[HEAD_INFO_BUFFER_SIZE];
	const ushort HEAD_INFO_BUFFER_SIZE = 4096;
	protected int mHeadInfoSize;

	protected byte[] mBuffer = new byte[BUFFER_SIZE];
	const uint BUFFER_SIZE = 1000000;

	/// <summary>
	/// Bytes of the current entry already gathered in mDataWirte; it goes back to 0 when that entry
	/// has been decompressed.
	/// </summary>
	protected int mfrcvsz;

	/// <summary>
	///  리소스 정보 파일이름
	/// </summary>
	protected string RESOURCES_LIST_FILENAME = "ResourceList";

	/// <summary>
	///  리소스 압축 Format
	/// </summary>
	protected string RESOURCES_EXTENSION = ".unity3d";
	/// <summary>
	///  리소스 정보 파일 .txt
	/// </summary>
	protected string TXT_FORMAT = ".txt";

	protected ZFileInfo[] mZFileInfoAy;

	protected MemoryStream mDataWirte;

	/// <summary>
	/// The entry named RESOURCES_LIST_FILENAME gets TXT_FORMAT, and every other entry gets
	/// RESOURCES_EXTENSION.
	/// </summary>
	protected string mExtension = string.Empty;

	/// <summary>
	/// 저장폴더 경로
	/// </summary>
	protected string SavePath = Application.persistentDataPath + "/";
	/// <summary>
	/// 리소스 헤드 정보
	/// </summary>
	protected ZPackHeader mZPackHeader = new ZPackHeader();

	int mDecompressCount;

	public float GetDecompressProgress
	{
		get
		{
			// With 3 of 12 entries done this gives 0.25, and it is 0 before any table exists.
			return mZFileInfoAy != null ? (float)mDecompressCount / mZFileInfoAy.Length : 0;
		}
	}

	#region Virtual
	/// <summary>
	/// 초기화
	/// </summary>
	protected virtual void Clear()
	{
		mHeadInfoSize = 0;
		mfrcvsz = 0;

		mDecompressCount = 0;
	}

	/// <summary>
	/// 압축 푼 정보 저장팰더경로
	/// </summary>
	/// <param name="data">압축 데이터</param>
	/// <param name="off">시작점</param>
	/// <param name="len">길이</param>
	protected virtual IEnumerator ReadInfo(byte[] data, int off, int len)
	{
		int cpsz = 0;
		cpsz = (len > (mHeadInfoBuffer.Length - mHeadInfoSize)) ? (mHeadInfoBuffer.Length - mHeadInfoSize) : len;

		Array.Copy(data, off, mHeadInfoBuffer, mHeadInfoSize, cpsz);

		mHeadInfoSize += cpsz;

		mZFileInfoAy = mZPackHeader.ReadInfos(mHeadInfoBuffer, 0, mHeadInfoSize);

		if (mZFileInfoAy != null)
		{
			// The total bytes seen so far is mHeadInfoSize + len - cpsz, and payload exists only
			// past infosSize.
			if ((mHeadInfoSize + len - cpsz) > mZPackHeader.infosSize)
			{
				// From off 0 with len 10000, cpsz 4096 and infosSize 300, ReadFile gets offset 300
				// and length 9700. Yielding .coroutine waits for it to end.
				yield return CoroutineMgr.StartCoroutineEx(ReadFile(data, off + cpsz + mZPackHeader.infosSize - mHeadInfoSize, mHeadInfoSize + len - cpsz - mZPackHeader.infosSize)).coroutine;
			}
		}
		else if (mHeadInfoSize >= mHeadInfoBuffer.Length)
			throw new Exception("ReadInfos Info Error");
	}

	/// <summary>
	/// 리소스압축 풀고 파일저장함수
	/// </summary>
	protected virtual IEnumerator ReadFile(byte[] data, int off, int len)
	{
		// Each entry takes min(need, len) bytes from the running offset. Once need fits in len the
		// entry is complete and is decompressed before the next one; for example, cmpSize 500 adds
		// 500 bytes and moves off past them.
		for (int i = 0; i < mZFileInfoAy.Length; i++)
		{
			if (mDataWirte == null)
			{
				mDataWirte = new MemoryStream();
			}

			if (mZFileInfoAy[i].name == RESOURCES_LIST_FILENAME)
				mExtension = TXT_FORMAT;
			else mExtension = RESOURCES_EXTENSION;

			int need = mZFileInfoAy[i].cmpSize - mfrcvsz;
			int add = need > len ? len : need;

			// Checked before any bytes are written, so an entry name that resolves outside
			// SavePath throws here.
			string savefile = GetSaveFilePath(mZFileInfoAy[i].name);
			mDataWirte.Write(data, off, add);
			off += add;

			mfrcvsz += add;
			RMSGlobal.CurFlow_Size += add;
			if (need <= len)
			{
				yield return CoroutineMgr.StartCoroutineEx(Decompress(mDataWirte.ToArray(), savefile)).coroutine;
				mDataWirte.Close();
				mDataWirte.Dispose();
				mDataWirte = null;

				mDecompressCount++;
				mfrcvsz = 0;
			}
		}


	}

	/// <summary>
	/// 패치리소스 압축풀고 지정 폴더에 저장함수
	/// </summary>
	/// <param name="downloadData">다운로드 리소스</param>
	public virtual IEnumerator DataReadAndDeCompress(byte[] downloadData)
	{
		// Reset on each call, because the Test path may have pointed it at another folder.
		SavePath = Application.persistentDataPath + "/";
		yield return CoroutineMgr.StartCoroutineEx(ReadInfo(downloadData, 0, downloadData.Length)).coroutine;
		// Reached only after the whole chain completes, so progress stays readable until then.
		Clear();
	}

	/// <summary>
	/// 압축 푼 정보 저장팰더경로
	/// </summary>
	/// <param name="data">압축 데이터</param>
	/// <param name="off">시작점</param>
	/// <param name="len">길이</param>
	protected virtual void ReadInfoTest(byte[] data, int off, int len)
	{
		int cpsz = 0;
		cpsz = (len > (mHeadInfoBuffer.Length - mHeadInfoSize)) ? (mHeadInfoBuffer.Length - mHeadInfoSize) : len;

		Array.Copy(data, off, mHeadInfoBuffer, mHeadInfoSize, cpsz);

		mHeadInfoSize += cpsz;

		mZFileInfoAy = mZPackHeader.ReadInfos(mHeadInfoBuffer, 0, mHeadInfoSize);

		if (mZFileInfoAy != null)
		{
			if ((mHeadInfoSize + len - cpsz) > mZPackHeader.infosSize)
			{
				ReadFileTest(data, off + cpsz + mZPackHeader.infosSize - mHeadInfoSize,
					mHeadInfoSize + len - cpsz - mZPackHeader.infosSize);
			}
		}
		else if (mHeadInfoSize >= mHeadInfoBuffer.Length)
			throw new Exception("ReadInfos Info Error");
	}

	/// <summary>
	/// 리소스압축 풀고 파일저장함수
	/// </summary>
	protected virtual void ReadFileTest(byte[] data, int off, int len)
	{
		for (int i = 0; i < mZFileInfoAy.Length; i++)
		{
			if (mDataWirte == null)
			{
				mDataWirte = new MemoryStream();
			}

			mExtension = mZFileInfoAy[i].name == RESOURCES_LIST_FILENAME ? TXT_FORMAT : RESOURCES_EXTENSION;

			int need = mZFileInfoAy[i].cmpSize - mfrcvsz;
			int add = need > len ? len : need;

			string savefile = GetSaveFilePath(mZFileInfoAy[i].name);
			mDataWirte.Write(data, off, add);
			off += add;

			mfrcvsz += add;
			if (need <= len)
			{
				// Unlike ReadFile, a failure here throws with the entry name, and
				// RMSGlobal.CurFlow_Size is not updated.
				if (!DecompressCheck(mDataWirte.ToArray(), savefile))
				{
					throw new Exception("Decompress Error : " + mZFileInfoAy[i].name);
				}

				mDataWirte.Close();
				mDataWirte.Dispose();
				mDataWirte = null;

				mDecompressCount++;
				mfrcvsz = 0;
			}
		}
	}

	/// <summary>
	/// 패치리소스 압축풀고 지정 폴더에 저장함수
	/// </summary>
	/// <param name="downloadData">다운로드 리소스</param>
	/// <param name="savePath">저장폴더 경로</param>
	public virtual void DataReadAndDeCompressTest(byte[] downloadData, string savePath)
	{
		SavePath = savePath;
		ReadInfoTest(downloadData, 0, downloadData.Length);
		Clear();
	}

	private string GetSaveFilePath(string name)
	{
		string savefile = SavePath + name + mExtension;
		// Takes the directory of SavePath plus a dummy name, then appends a separator so that a
		// sibling folder sharing the prefix can't match.
		string baseDir = Path.GetDirectoryName(Path.GetFullPath(SavePath + "_"));
		if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()) && !baseDir.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
			baseDir += Path.DirectorySeparatorChar;
		// With SavePath /data/ and name ../x, the resolved /x.unity3d lacks the /data/ prefix, so
		// it throws.
		if (!Path.GetFullPath(savefile).StartsWith(baseDir, StringComparison.Ordinal))
			throw new Exception("Invalid File Name : " + name);
		return savefile;
	}
	#endregion

	#region Abstract
	public abstract bool Compress(string openFilePath, string saveFilePath);
	public abstract bool Compress(byte[] data, string saveFilePath);
	public abstract byte[] Decompress(byte[] data);
	public abstract bool DecompressCheck(byte[] data, string saveFilePath);
	public abstract IEnumerator Decompress(byte[] data, string saveFilePath);
	public abstract IEnumerator Decompress(string openFilePath, string saveFilePath);
	#endregion
}
