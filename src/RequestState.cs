/*
 * Holds one download request's state: the web request and response objects, its own 10 KiB read
 * buffer, the target file stream and a stopwatch that times the load.
 */
using System.IO;
using System.Net;
using System.Diagnostics;	// stopwatch

public class RequestState
{
	public string m_Name;	// Request name
	public string m_AssetsName;
	public byte[] bufferRead;
	public WebRequest request;
	public WebResponse response;
	public Stream responseStream;

	public string mLoadPath;

	public string mSavePath;
	public FileStream saveStream;

	public Stopwatch mStopwatch;
	public RequestState(string iName, string iAssetsName, string loadpath, string saveptah)
	{
		m_Name = iName;
		m_AssetsName = iAssetsName;
		bufferRead = new byte[1024 * 10];	// 테스트하기 쉽도록 임의로 (static으로 해놓으면 충돌할 수 있음)
		request = null;
		response = null;
		responseStream = null;

		mLoadPath = loadpath;
		mSavePath = saveptah;
		saveStream = null;

		mStopwatch = new Stopwatch();
	}

	public void StartLoad()
	{
		// reset stopwatch
		mStopwatch.Reset();
		// start stopwatch
		mStopwatch.Start();
	}

	public void EndLoad()
	{
		// stop stopwatch
		mStopwatch.Stop();
		if (responseStream != null)
		{
			responseStream.Close();
		}

		bufferRead = null;
		request = null;
		response = null;
		responseStream = null;
		// With the stopwatch gone, StartLoad can't be called again on this instance.
		mStopwatch = null;

		// saveStream must be set before EndLoad, which flushes and closes it without a null check.
		saveStream.Flush();
		saveStream.Close();
		saveStream = null;
	}
}
