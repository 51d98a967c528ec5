// The start: Unity's part and no more. It builds what the first scene holds (Main, the UI root
// with UIs and its camera and light), points the resource server at the folder that ships under
// Resources/Server, and steps the engine's frame loop 30 times a second. Standard output shows
// what the open screens show: each visible label's text by its path in the UI tree, once a second
// and before each command, when it changed (a list's copies of one row are "Row", "Row#2", ...).
// Standard input takes one command a line:
//   click <path>          a touch on that object (or the first of its parents with a collider);
//                         a path that no screen holds is a scene object's name (a role: "<id>(Npc)")
//   press <path>          a touch held down on that object (release <path> lets it go)
//   type <path> <text>    the text typed into the input at that path
//   drag <path> <x> <y>   the content of the scroll view at that path dragged by x, y
//   wait <n>              n frames before the next command
//   quit                  (as does the end of the input or Ctrl+C)
// Options: --data <folder> keeps the PlayerPrefs and downloads there (else
// GAME_PERSISTENT_DATA_PATH, else a default folder).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;

public static class Program
{
	const float FrameTime = 1f / 30f;

	static readonly Dictionary<string, string> s_Shown = new Dictionary<string, string>();
	static volatile bool s_Interrupted;

	public static int Main(string[] args)
	{
		Console.OutputEncoding = Encoding.UTF8;
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--data")
				Application.persistentDataPath = Path.GetFullPath(args[i + 1]);
		}

		Transform uiCamera = BuildScene();

		BlockingCollection<string> commands = new BlockingCollection<string>();
		Thread reader = new Thread(() =>
		{
			string line;
			while ((line = Console.In.ReadLine()) != null)
				commands.Add(line);
			commands.CompleteAdding();
		});
		reader.IsBackground = true;
		reader.Start();

		Console.CancelKeyPress += (sender, e) =>
		{
			e.Cancel = true;
			s_Interrupted = true;
		};

		int waitFrames = 0;
		for (int frame = 1; !EngineLoop.QuitRequested && !s_Interrupted; frame++)
		{
			DateTime frameStart = DateTime.UtcNow;
			EngineLoop.Step(FrameTime);
			// The screens are shown once a second and before each command.
			if (frame % 30 == 0)
				Show(uiCamera);

			string command;
			if (waitFrames > 0)
				waitFrames--;
			else if (commands.TryTake(out command))
			{
				Show(uiCamera);
				waitFrames = Run(uiCamera, command.Trim());
			}
			else if (commands.IsCompleted)
				break;

			TimeSpan left = TimeSpan.FromSeconds(FrameTime) - (DateTime.UtcNow - frameStart);
			if (left > TimeSpan.Zero)
				Thread.Sleep(left);
		}
		Show(uiCamera);
		Application.Quit();
		// As Unity ends: every object is destroyed (OnDestroy) after OnApplicationQuit.
		EngineLoop.Reset();
		return 0;
	}

	// The first scene: Main, the holder of the combined models (CombineManager), and the UI root
	// with UIs, its camera and its light. The resource
	// server is the Server folder beside the views and tables.
	public static Transform BuildScene()
	{
		Application.absoluteURL = new Uri(Path.Combine(Resources.RootPath, "Server") + Path.DirectorySeparatorChar).AbsoluteUri;
		Application.loadedLevelName = "Main";

		GameObject root = new GameObject("UIRoot");
		root.AddComponent<UIRoot>();
		GameObject camera = new GameObject("UICamera");
		camera.transform.parent = root.transform;
		camera.AddComponent<Camera>();
		camera.AddComponent<UICamera>();
		GameObject light = new GameObject("UILight");
		light.transform.parent = root.transform;
		light.AddComponent<Light>();
		light.AddComponent<UILightController>();
		root.AddComponent<UIs>().m_Camera = camera.GetComponent<Camera>();
		// The mask that UIMain switches on to hold off touches, and the voice recorder that
		// chat records and plays through (it hides itself until chat opens).
		GameObject mask = new GameObject("UI_Mask");
		mask.transform.parent = root.transform;
		GameObject collider = new GameObject("Collider");
		collider.transform.parent = mask.transform;
		collider.AddComponent<BoxCollider>();
		collider.SetActive(false);
		GameObject voice = new GameObject("VoiceRecording");
		voice.transform.parent = camera.transform;
		voice.AddComponent<DaikonForge.VoIP.MicrophoneInputDevice>();
		MVoiceRecordingMgr recorder = voice.AddComponent<MVoiceRecordingMgr>();
		recorder.m_NewRecord = voice.AddComponent<AudioSource>();
		recorder.m_OldRecord = voice.AddComponent<AudioSource>();
		recorder.m_RecordingObj = new GameObject("Recording");
		recorder.m_RecordingObj.transform.parent = voice.transform;
		recorder.m_RecordingTimeBar = recorder.m_RecordingObj.AddComponent<UISprite>();
		recorder.m_RecordingContent = new GameObject("Label").AddComponent<UILabel>();
		recorder.m_RecordingContent.transform.parent = recorder.m_RecordingObj.transform;
		recorder.m_RecordingObj.SetActive(false);

		new GameObject("CombineManager").AddComponent<CombineManager>();
		new GameObject("Main").AddComponent<Main>();
		return camera.transform;
	}

	// Prints each visible label of the open screens whose text changed since the last time.
	static void Show(Transform uiCamera)
	{
		HashSet<string> seen = new HashSet<string>();
		foreach (UILabel label in uiCamera.GetComponentsInChildren<UILabel>(false))
		{
			if (string.IsNullOrEmpty(label.text))
				continue;
			string path = PathOf(label.transform, uiCamera);
			seen.Add(path);
			string shown;
			if (s_Shown.TryGetValue(path, out shown) && shown == label.text)
				continue;
			s_Shown[path] = label.text;
			Console.WriteLine(path + ": " + label.text.Replace("\n", "\n    "));
		}
		foreach (string path in new List<string>(s_Shown.Keys))
		{
			if (!seen.Contains(path))
				s_Shown.Remove(path);
		}
	}

	static string PathOf(Transform t, Transform top)
	{
		string path = NameOf(t);
		for (Transform p = t.parent; p != null && p != top; p = p.parent)
			path = NameOf(p) + "/" + path;
		return path;
	}

	// A name, with "#n" for the n-th (from 2) active one among active siblings of that name: the
	// copies a list makes of its row.
	static string NameOf(Transform t)
	{
		int n = 0;
		if (t.parent != null && t.gameObject.activeSelf)
		{
			foreach (Transform sibling in t.parent)
			{
				if (sibling.name == t.name && sibling.gameObject.activeSelf)
					n++;
				if (sibling == t)
					break;
			}
		}
		return n > 1 ? t.name + "#" + n : t.name;
	}

	// The object at a path as PathOf writes it: a part "name" is the first child of that name,
	// active ones first, and "name#n" the n-th active one.
	public static Transform Find(Transform t, string path)
	{
		foreach (string part in path.Split('/'))
		{
			string[] name = part.Split('#');
			int n = name.Length > 1 ? int.Parse(name[1]) : 1;
			Transform next = null;
			foreach (Transform child in t)
			{
				if (child.name == name[0] && child.gameObject.activeSelf && --n == 0)
				{
					next = child;
					break;
				}
			}
			if (next == null)
				next = name.Length == 1 ? t.Find(part) : null;
			if (next == null)
				return null;
			t = next;
		}
		return t;
	}

	// Runs one command; returns the frames to wait before the next.
	static int Run(Transform uiCamera, string command)
	{
		string[] parts = command.Split(new char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length == 0)
			return 0;
		Transform target = parts.Length > 1 ? Find(uiCamera, parts[1]) : null;
		switch (parts[0])
		{
			case "wait":
				int frames;
				return parts.Length > 1 && int.TryParse(parts[1], out frames) ? frames : 0;
			case "quit":
				Application.Quit();
				return 0;
			case "show":
				s_Shown.Clear();
				return 0;
			case "click":
			case "press":
			case "release":
				if (target == null && parts.Length > 1 && GameObject.Find(parts[1]) != null)
					target = GameObject.Find(parts[1]).transform;
				while (target != null && target.GetComponent<Collider>() == null)
					target = target.parent;
				if (target == null || !target.gameObject.activeInHierarchy)
					break;
				if (parts[0] != "click")
				{
					UICamera.Notify(target.gameObject, "OnPress", parts[0] == "press");
					return 0;
				}
				UICamera.Notify(target.gameObject, "OnPress", true);
				UICamera.Notify(target.gameObject, "OnPress", false);
				UICamera.Notify(target.gameObject, "OnClick", null);
				return 0;
			case "drag":
				UIScrollView view = target != null ? target.GetComponent<UIScrollView>() : null;
				string[] by = parts.Length > 2 ? parts[2].Split(' ') : new string[0];
				float x, y;
				if (view == null || by.Length != 2 || !float.TryParse(by[0], out x) || !float.TryParse(by[1], out y))
					break;
				// As a drag moves it: the content by as much as the clip region the other way.
				view.transform.localPosition += new Vector3(x, y, 0f);
				if (view.panel != null)
					view.panel.clipOffset -= new Vector2(x, y);
				return 0;
			case "type":
				UIInput input = target != null ? target.GetComponent<UIInput>() : null;
				if (input == null || !target.gameObject.activeInHierarchy)
					break;
				input.value = parts.Length > 2 ? parts[2] : "";
				return 0;
		}
		Console.Error.WriteLine("? " + command);
		return 0;
	}
}
