// Stand-in for the Unity engine (UnityEngine): WWW and WWWForm. WWW reads file:// URLs and plain
// paths from disk at once, and http(s) URLs through HttpClient in the background; a coroutine that
// yields it waits until it is done.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient s_Http = new HttpClient();

		readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
		volatile bool m_Done;
		byte[] m_Bytes = new byte[0];
		string m_Error;
		Texture2D m_Texture;
		AssetBundle m_AssetBundle;

		public WWW(string url)
		{
			this.url = url;
			if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
			{
				Get(url);
				return;
			}
			string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(url).LocalPath : url;
			try
			{
				m_Bytes = File.ReadAllBytes(path);
			}
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
			{
				m_Error = "Couldn't open file " + path;
			}
			m_Done = true;
		}

		async void Get(string address)
		{
			try
			{
				using (HttpResponseMessage response = await s_Http.GetAsync(address, m_Cancel.Token))
				{
					m_Bytes = await response.Content.ReadAsByteArrayAsync(m_Cancel.Token);
					if (!response.IsSuccessStatusCode)
						m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (HttpRequestException e)
			{
				// Named as Mono's WebException statuses, which the callers look for.
				if (e.HttpRequestError == HttpRequestError.NameResolutionError)
					m_Error = "NameResolutionFailure: " + e.Message;
				else if (e.HttpRequestError == HttpRequestError.ConnectionError)
					m_Error = "ConnectFailure: " + e.Message;
				else
					m_Error = e.Message;
			}
			catch (OperationCanceledException)
			{
				m_Error = "Aborted";
			}
			catch (Exception e)
			{
				m_Error = e.Message;
			}
			m_Done = true;
		}

		public string url { get; private set; }

		public bool isDone
		{
			get { return m_Done; }
		}

		public float progress
		{
			get { return m_Done ? 1f : 0f; }
		}

		public string error
		{
			get { return m_Done ? m_Error : null; }
		}

		public byte[] bytes
		{
			get { return m_Done ? m_Bytes : new byte[0]; }
		}

		public string text
		{
			get
			{
				using (StreamReader reader = new StreamReader(new MemoryStream(bytes), Encoding.UTF8, true))
					return reader.ReadToEnd();
			}
		}

		// The downloaded image; its size comes from a PNG header.
		public Texture2D texture
		{
			get
			{
				if ((object)m_Texture == null)
					m_Texture = (Texture2D)Resources.Decode(Path.GetFileNameWithoutExtension(url), ".png", bytes, false);
				return m_Texture;
			}
		}

		// The downloaded asset bundle (see AssetBundle), null when the data is none.
		public AssetBundle assetBundle
		{
			get
			{
				if ((object)m_AssetBundle == null)
					m_AssetBundle = AssetBundle.FromBytes(bytes);
				return m_AssetBundle;
			}
		}

		public void Dispose()
		{
			if (!m_Done)
				m_Cancel.Cancel();
		}

		public static string EscapeURL(string s)
		{
			return WebUtility.UrlEncode(s);
		}
	}

	public class WWWForm
	{
		readonly List<KeyValuePair<string, object>> m_Fields = new List<KeyValuePair<string, object>>();

		public void AddField(string fieldName, string value)
		{
			m_Fields.Add(new KeyValuePair<string, object>(fieldName, value));
		}

		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType = null)
		{
			m_Fields.Add(new KeyValuePair<string, object>(fieldName, contents));
		}
	}
}
