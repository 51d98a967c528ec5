using UnityEngine;

/// <summary>
/// One object of a plant. The low 16 bits of its parameter are its data (the StageTriggerData of
/// a trigger); the high 16 bits are its switches, from bit 1: active at phase start, active after
/// entering, leaving changes it, active after leaving, phase end changes it, active after the
/// phase end, entering asks to change phase, entering and leaving send events, and whether it
/// works in every phase.
/// </summary>
public class PlantObjectController : MonoBehaviour
{
	public ushort plantId;

	public EPlantObject kind;

	public int phase;

	public int parameter;

	public GameObject ChildObject;

	public Quaternion rotation
	{
		get { return transform.rotation; }
	}

	private bool Switch(int iBit)
	{
		return Function.GetFlag((uint)parameter >> 16, iBit);
	}

	public bool startSwitch { get { return Switch(1); } }

	public bool enterSwitch { get { return Switch(2); } }

	public bool exitChange { get { return Switch(3); } }

	public bool exitSwitch { get { return Switch(4); } }

	public bool endChange { get { return Switch(5); } }

	public bool endSwitch { get { return Switch(6); } }

	public bool changePhaseSwitch { get { return Switch(7); } }

	public bool enterEventSwitch { get { return Switch(8); } }

	public bool exitEventSwitch { get { return Switch(9); } }

	public bool ignorePhase { get { return Switch(10); } }

	public void Initialization(ushort iPlantId, PlantObjectData iData)
	{
		plantId = iPlantId;
		kind = iData.kind;
		phase = iData.phase;
		parameter = iData.parameter;
		transform.position = iData.position.vector3;
		transform.rotation = iData.rotation;
		transform.localScale = iData.scale;

		if (iData.collider != Vector3.zero)
		{
			// Triggers are walked through; an NPC lock blocks the way until it is switched off.
			BoxCollider box = gameObject.AddComponent<BoxCollider>();
			box.size = iData.collider;
			box.center = Vector3.up * iData.collider.y * 0.5f;
			box.isTrigger = kind != EPlantObject.NpcLock;
		}

		if (kind == EPlantObject.Trigger)
		{
			SetActive(startSwitch);
		}
	}

	public void SetChildObject(GameObject iChild, string iName)
	{
		ChildObject = iChild;
		ChildObject.name = iName;
		ChildObject.transform.parent = transform;
		ChildObject.transform.localPosition = Vector3.zero;
		ChildObject.transform.localRotation = Quaternion.identity;
		ChildObject.transform.localScale = Vector3.one;
	}

	public void SetActive(bool iActive)
	{
		gameObject.SetActive(iActive);
	}
}
