/*
 * Shows the rewards of a ten-run hunt or find. ReceiveProtocol_DisplayReward reads every run's
 * rewards into one flat list and lays them out as item frames. GetRewardDataBar reads one run and
 * is also used by MIndianaFindTreasure. Frames are created from the sample as needed and kept for
 * reuse.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 奪寶/尋寶十連的結果: 每一次的獎勵依序排成道具框.
/// </summary>
public class MIndianaReward : MonoBehaviour
{
	public UILabel m_LabelTitle;
	public UIGrid m_Grid;
	public GameObject m_ItemFrameSample;		// 有 UIItemFrame 的道具框

	private List<UIItemFrame> m_ItemFrames = new List<UIItemFrame>();

	public void Init()
	{
		gameObject.SetActive(false);
	}

	/// <summary>一次的獎勵: byte 數量 + RewardData.</summary>
	public static IndianaRewardDataBar GetRewardDataBar(ref Packet iPacket)
	{
		IndianaRewardDataBar bar = new IndianaRewardDataBar();
		bar.RewardList = Function.GetRewardDataArray(ref iPacket);
		return bar;
	}

	/// <summary>十連的回應: byte 次數 + 每次的獎勵.</summary>
	public void ReceiveProtocol_DisplayReward(EIndianaType iType, ItemData iShardItemData, Packet iPacket)
	{
		List<RewardData> rewards = new List<RewardData>();
		byte runCount = iPacket.Get<byte>();
		for (int i = 0; i < runCount; i++)
		{
			rewards.AddRange(GetRewardDataBar(ref iPacket).RewardList);
		}

		gameObject.SetActive(true);
		m_LabelTitle.text = string.Format("{0} {1}", Text.Get(iType == EIndianaType.Hunt ? 296u : 297u), Text.Get(iShardItemData.name));
		// The pool only grows. Frames are added until there is one per reward, and later, smaller
		// results hide the extra frames.
		for (int i = m_ItemFrames.Count; i < rewards.Count; i++)
		{
			m_ItemFrames.Add(NGUITools.AddChild(m_Grid.gameObject, m_ItemFrameSample).GetComponent<UIItemFrame>());
		}
		for (int i = 0; i < m_ItemFrames.Count; i++)
		{
			m_ItemFrames[i].gameObject.SetActive(i < rewards.Count);
			if (i < rewards.Count)
			{
				// The second parameter of each reward is passed along with its item ID.
				m_ItemFrames[i].SetIndianaRewardItem(rewards[i].itemId, (ushort)rewards[i].parameters[1]);
			}
		}
		// Reposition runs after frames were added or toggled, so the grid updates its layout.
		m_Grid.Reposition();
	}

	public void OnClick_Close()
	{
		UIs.GetUI<UIIndiana>().SwitchToMainUI(true);
	}
}
