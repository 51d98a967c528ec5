// Stand-in for the Unity engine (UnityEngine): Input with nothing pressed and no touches, and
// KeyCode, TouchPhase and Touch.
namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27,
		F11 = 292,
	}

	public enum TouchPhase
	{
		Began = 0,
	}

	public struct Touch
	{
		public TouchPhase phase { get; internal set; }
	}

	public static class Input
	{
		public static Vector3 mousePosition
		{
			get { return Vector3.zero; }
		}

		public static int touchCount
		{
			get { return 0; }
		}

		public static Touch GetTouch(int index)
		{
			throw new System.ArgumentException("Index out of bounds.");
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return false;
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return false;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return false;
		}
	}
}
