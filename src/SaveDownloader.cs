using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Downloads a file into the save folder, trying again up to the given number of times.
/// </summary>
public static class SaveDownloader
{
	public class AsyncRes
	{
		/// <summary>
		/// Seconds a try may go without progress before it is given up.
		/// </summary>
		public float readTimeout = 0f;
		public bool isDone = false;
		public bool isOK = false;
		public string error = string.Empty;
	}

	public static IEnumerator StartDownload(AsyncRes iRes, string iUrl, string iSavePath, bool iOverwrite, int iTryCount)
	{
		iRes.isDone = false;
		iRes.isOK = false;
		if (!iOverwrite && File.Exists(iSavePath))
		{
			iRes.isOK = true;
			iRes.isDone = true;
			yield break;
		}
		for (int i = 0; i < iTryCount && !iRes.isOK; i++)
		{
			WWW www = new WWW(iUrl);
			float lastProgress = -1f;
			float lastProgressTime = Time.realtimeSinceStartup;
			while (!www.isDone)
			{
				if (www.progress != lastProgress)
				{
					lastProgress = www.progress;
					lastProgressTime = Time.realtimeSinceStartup;
				}
				else if (iRes.readTimeout > 0f && Time.realtimeSinceStartup - lastProgressTime > iRes.readTimeout)
				{
					break;
				}
				yield return null;
			}
			if (www.isDone && string.IsNullOrEmpty(www.error))
			{
				File.WriteAllBytes(iSavePath, www.bytes);
				iRes.isOK = true;
				iRes.error = string.Empty;
			}
			else
			{
				iRes.error = www.isDone ? www.error : "timeout";
			}
			www.Dispose();
		}
		iRes.isDone = true;
	}
}
