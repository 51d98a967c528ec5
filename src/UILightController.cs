/*
 * Places and sets up the light for 3D models on the UI. Both SetUILight overloads position the
 * light and then call Apply. Apply sets intensity, colour and shadow strength, switches the light
 * off and starts a coroutine that switches it on after the wait. A counter makes sure only the
 * newest setting switches the light on.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 照亮畫面上 3D 模型的燈(UIs 底下的 "UILight"). 每次設定都重新放燈、調燈光, 等待後才打開.
/// </summary>
public class UILightController : MonoBehaviour
{
	public Light m_Light;

	void Awake()
	{
		if (m_Light == null)
		{
			m_Light = GetComponent<Light>();
		}
	}

	/// <summary>燈放在 iTarget 前方 iDistance 處照向它.</summary>
	public void SetUILight(Transform iTarget, float iIntensity, float iWaitTime, float iDistance, float iShadowStrength, Color iColor)
	{
		transform.position = iTarget.position;
		transform.Translate(new Vector3(0f, 0f, -iDistance));
		transform.rotation = iTarget.rotation;
		// Shadow type is only set by the other overload, so here the light keeps whatever shadow
		// type it last had.
		Apply(iIntensity, iColor, iShadowStrength, iWaitTime);
	}

	/// <summary>燈放在 iPosition, 以 iEulerAngles 的方向照.</summary>
	public void SetUILight(Vector3 iPosition, Vector3 iEulerAngles, float iIntensity, Color iColor, LightShadows iShadows, float iShadowStrength, float iWaitTime)
	{
		transform.position = iPosition;
		transform.eulerAngles = iEulerAngles;
		m_Light.shadows = iShadows;
		Apply(iIntensity, iColor, iShadowStrength, iWaitTime);
	}

	/// <summary>
	/// Counts Apply calls; each TurnOn coroutine keeps the count it started with.
	/// </summary>
	private int m_SetCount;

	private void Apply(float iIntensity, Color iColor, float iShadowStrength, float iWaitTime)
	{
		// The light stays off until the wait ends, so the model never appears under the old
		// settings.
		gameObject.SetActive(true);
		m_Light.intensity = iIntensity;
		m_Light.color = iColor;
		m_Light.shadowStrength = iShadowStrength;
		m_Light.enabled = false;
		StartCoroutine(TurnOn(iWaitTime, ++m_SetCount));
	}

	// 等待中又設定了一次時, 只有最後一次會打開燈.
	private IEnumerator TurnOn(float iWaitTime, int iSetCount)
	{
		if (iWaitTime > 0f)
		{
			yield return new WaitForSeconds(iWaitTime);
		}
		// If Apply runs twice within the wait, the coroutines hold 1 and 2 while the field is 2,
		// so only the second one switches the light on.
		if (iSetCount == m_SetCount)
		{
			m_Light.enabled = true;
		}
	}
}
