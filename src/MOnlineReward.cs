/*
 * Shows the online rewards and the countdown to the next one. SetItemFrame builds one item frame
 * per position on first use and shows the first reward of each list entry. Check_Time picks the
 * first entry whose claimed flag is unset, and Update refreshes its countdown every frame.
 * OnClick_Get sends the claim only once the time is reached and no claim is pending.
 */
using System;
using UnityEngine;

/// <summary>
/// 在線福利: 在線滿一段時間依序領取的獎勵. 領取送 (WELFARE, WelfareTag + 種類) 帶活動 ID, 回應是 9-59.
/// </summary>
public class MOnlineReward : MonoBehaviour
{
	public Transform[] m_ItemFramePos;		// 每一檔獎勵一格, 依列表順序
	public UILabel m_Lab_Time;				// 下一檔的倒數, 可領時為空
	public UIButton m_Btn_Get;
	public UITexture m_Texture;

	/// <summary>已送出領取, 等回應.</summary>
	public bool m_IsGetTag;

	private UIItemFrame[] m_ItemFrames;
	private MallEventData m_NextData;

	public void SetItemFrame()
	{
		var list = Singleton<Welfare_Surprise>.Inst.m_OnlineWelfareList;
		// Frames are made only once; later calls reuse them.
		if (m_ItemFrames == null)
		{
			m_ItemFrames = new UIItemFrame[m_ItemFramePos.Length];
			for (int i = 0; i < m_ItemFramePos.Length; i++)
			{
				GameObject frame = UIs.GetUI<UIFrame>().GetItemFrameObj(true);
				frame.transform.parent = m_ItemFramePos[i];
				frame.transform.localPosition = Vector3.zero;
				frame.transform.localScale = Vector3.one;
				m_ItemFrames[i] = frame.GetComponent<UIItemFrame>();
			}
		}
		for (int i = 0; i < m_ItemFrames.Length; i++)
		{
			// A slot is shown only when the list has an entry at that index with at least one
			// reward.
			bool has = i < list.Count && list[i].welfaredata != null && list[i].welfaredata.Length > 0;
			m_ItemFrames[i].gameObject.SetActive(has);
			if (has)
			{
				m_ItemFrames[i].SetWelfare(list[i].welfaredata[0].Item_ID, list[i].welfaredata[0].Item_Count);
			}
		}
	}

	/// <summary>找出第一檔還沒領的, 顯示倒數或可領.</summary>
	public void Check_Time()
	{
		var list = Singleton<Welfare_Surprise>.Inst.m_OnlineWelfareList;
		m_NextData = null;
		for (int i = 0; i < list.Count; i++)
		{
			// The list is taken in order, so entries after the first unclaimed one wait even if
			// their time has passed.
			if (!Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, list[i].TagID))
			{
				m_NextData = list[i];
				break;
			}
		}
		m_Btn_Get.gameObject.SetActive(m_NextData != null);
		UpdateTime();
	}

	private double LeftSeconds()
	{
		TimeSpan online = Singleton<Role>.Inst.serverDateTime - Singleton<Role>.Inst.m_OnlineReward;
		// TargetNum is in minutes. With TargetNum 10 and 450 seconds online, the result is 150,
		// shown as 02:30.
		return m_NextData.TargetNum * 60d - online.TotalSeconds;
	}

	private void UpdateTime()
	{
		if (m_NextData == null)
		{
			m_Lab_Time.text = string.Empty;
			return;
		}
		double left = LeftSeconds();
		// Once the time is reached the label is empty, and from then on OnClick_Get is allowed to
		// send.
		m_Lab_Time.text = left > 0 ? string.Format("{0:00}:{1:00}", (int)(left / 60), (int)left % 60) : string.Empty;
	}

	void Update()
	{
		UpdateTime();
	}

	public void OnClick_Get()
	{
		if (m_IsGetTag || m_NextData == null || LeftSeconds() > 0)
		{
			return;
		}
		// The flag is raised before sending, so repeated taps send nothing while it stays set.
		m_IsGetTag = true;
		Packet packet = Packet.GetTemp();
		packet.Add(m_NextData.Id);
		// The subcommand is WelfareTag plus the entry's MainKind.
		ClientSocket.Send((byte)CommandType.WELFARE, (byte)(WelfareCommand.WelfareTag + (int)m_NextData.MainKind), packet, true, true);
	}

	public void OnLineWelfare_Texture()
	{
		TextureManager.Load("BG_8011", m_Texture, ResourceManagement.ResAllocKind.OnDemand);
	}
}
