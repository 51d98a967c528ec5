// Stand-in for the Unity engine (UnityEngine): device and platform services that do nothing here:
// Handheld (movies return at once, named on standard output, where the player shows the screen),
// Network, Ping, GUI, QualitySettings and the Android bridges.
namespace UnityEngine
{
	public enum FullScreenMovieControlMode
	{
		CancelOnInput = 2,
		Hidden = 3,
	}

	public enum FullScreenMovieScalingMode
	{
		AspectFit = 1,
	}

	public static class Handheld
	{
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			System.Console.WriteLine("(movie " + path + ")");
			return true;
		}

		public static void Vibrate()
		{
		}
	}

	public struct NetworkPlayer
	{
		public string ipAddress { get; internal set; }
	}

	public static class Network
	{
		// This device's address: the first IPv4 address of the host, loopback when it has none.
		public static NetworkPlayer player
		{
			get
			{
				NetworkPlayer p = new NetworkPlayer();
				p.ipAddress = "127.0.0.1";
				try
				{
					foreach (System.Net.IPAddress a in System.Net.Dns.GetHostAddresses(System.Net.Dns.GetHostName()))
					{
						if (a.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork && !System.Net.IPAddress.IsLoopback(a))
						{
							p.ipAddress = a.ToString();
							break;
						}
					}
				}
				catch (System.Net.Sockets.SocketException)
				{
				}
				return p;
			}
		}
	}

	// Sends nothing: it never finishes.
	public sealed class Ping
	{
		public Ping(string address)
		{
			ip = address;
		}

		public string ip { get; private set; }

		public bool isDone
		{
			get { return false; }
		}

		public int time
		{
			get { return -1; }
		}
	}

	public static class GUI
	{
		public static bool Button(Rect position, string text)
		{
			return false;
		}
	}

	public static class QualitySettings
	{
		static int s_Level;

		public static int GetQualityLevel()
		{
			return s_Level;
		}

		public static void SetQualityLevel(int index)
		{
			s_Level = index;
		}
	}

	public class AndroidJavaObject
	{
		public AndroidJavaObject(string className, params object[] args)
		{
		}

		public void Call(string methodName, params object[] args)
		{
		}

		public T Call<T>(string methodName, params object[] args)
		{
			return default(T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}

		public void CallStatic(string methodName, params object[] args)
		{
		}

		public T GetStatic<T>(string fieldName)
		{
			return default(T);
		}
	}
}
