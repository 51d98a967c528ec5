// Stand-in for NGUI's UICamera: the event camera. No input is read here; a touch or click is
// simulated with Notify, which sends the event by message name to the components of the object,
// as NGUI does: Notify(go, "OnPress", true), Notify(go, "OnPress", false), Notify(go, "OnClick", null).
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static List<UICamera> list = new List<UICamera>();

	public static Camera mainCamera
	{
		get
		{
			foreach (UICamera cam in list)
			{
				Camera c = cam.GetComponent<Camera>();
				if (c != null)
					return c;
			}
			return null;
		}
	}

	void Awake()
	{
		if (!list.Contains(this))
			list.Add(this);
	}

	void OnDestroy()
	{
		list.Remove(this);
	}

	// Events go only to an object that is active in the scene.
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go == null || !go.activeInHierarchy)
			return;
		go.SendMessage(funcName, obj);
	}
}
