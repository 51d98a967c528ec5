/*
 * Drives an equipment strengthening panel. UpdateBase reads the selected bag entry and item data
 * from the equipment info view, fills the labels with current attribute values, material count and
 * silver cost, and sets that view's state to Strengthen. The strengthen handlers first assign
 * m_Within and m_Outer, whose setters cache each attribute's value at the current intensify level,
 * and then send the request. Reading either property later looks up the value at the level current
 * then, logs the difference and shows a center message when it changed. UpdateBase must run first,
 * since every other member reads m_BagData and m_ItemData.
 */
using UnityEngine;

public class MStrengthen : MonoBehaviour
{
	private WarriorBagData m_BagData;

	private ItemData m_ItemData;

	public UILabel m_WithinHurt;

	public UILabel m_OuterHurt;

	public UILabel m_NewWithinHurt;

	public UILabel m_NewOuterHurt;

	public UILabel m_WithinText;

	public UILabel m_OuterText;

	public UILabel m_NewWithinText;

	public UILabel m_NewOuterText;

	public UILabel m_Lv;

	public UILabel m_NewLv;

	public Transform[] m_UpgradeIcon;

	public UILabel m_StrengthenDemand;

	public UILabel m_SilverDemand;

	public UILabel m_TitleLabel;

	public UILabel m_ItemRareLabel;

	public UILabel m_SaleOrNotLabel;

	private UIItemFrame m_ItemIconScript;

	public Transform m_ItemIconParent;

	public ParticleSystem m_ParticleSystem;

	public Transform[] m_Btm;

	/// <summary>
	/// Baseline for m_Within: the eachLvValue entry at the intensify level current when the
	/// property was last assigned.
	/// </summary>
	private int _Within;

	private int _Outer;

	/// <summary>
	/// The getter has side effects: it takes the value at the current IntensifyVal1 and subtracts
	/// _Within. Rate types are divided by 100 and get a "%" suffix, so 350 against 300 gives
	/// "0.5%". Each read logs, and it posts a center message whenever the difference is nonzero.
	/// </summary>
	public IntensifyData m_Within
	{
		get
		{
			int num = 0;
			string empty = string.Empty;
			IntensifyData intensifyData = Singleton<Data>.Inst.m_IntensifyData[m_ItemData.inValueStrengthenID];
			EAttributeEffect valueType = intensifyData.valueType;
			if (valueType.IsShowRate())
			{
				num = intensifyData.eachLvValue[m_BagData.IntensifyVal1];
				empty = ((num - _Within) * 0.01).ToString() + "%";
				D.Log((object)("內攻_新值:" + (num * 0.01).ToString() + "%-舊值:" + _Within * 0.01 + "%= " + empty));
			}
			else
			{
				num = intensifyData.eachLvValue[m_BagData.IntensifyVal1];
				empty = (num - _Within).ToString();
				D.Log((object)("內攻_新值:" + num + "-舊值:" + _Within + "= " + empty));
			}
			if (num - _Within != 0)
			{
				UIs.AddCenterMessage(valueType.GetAttributeText() + "+" + empty, false);
			}
			return intensifyData;
		}
		set
		{
			EAttributeEffect valueType = value.valueType;
			// Only the value at the current level is kept as the baseline.
			_Within = value.eachLvValue[m_BagData.IntensifyVal1];
		}
	}

	/// <summary>
	/// Same as m_Within, but for the outValueStrengthenID entry against the _Outer baseline.
	/// </summary>
	public IntensifyData m_Outer
	{
		get
		{
			int num = 0;
			string empty = string.Empty;
			IntensifyData intensifyData = Singleton<Data>.Inst.m_IntensifyData[m_ItemData.outValueStrengthenID];
			EAttributeEffect valueType = intensifyData.valueType;
			if (valueType.IsShowRate())
			{
				num = intensifyData.eachLvValue[m_BagData.IntensifyVal1];
				empty = ((num - _Outer) * 0.01).ToString() + "%";
				D.Log((object)("外攻_新值:" + (num * 0.01).ToString() + "%-舊值:" + _Outer * 0.01 + "%= " + empty));
			}
			else
			{
				num = intensifyData.eachLvValue[m_BagData.IntensifyVal1];
				empty = (num - _Outer).ToString();
				D.Log((object)("外攻_新值:" + num + "-舊值:" + _Outer + "= " + empty));
			}
			if (num - _Outer != 0)
			{
				UIs.AddCenterMessage(valueType.GetAttributeText() + "+" + empty, false);
			}
			return intensifyData;
		}
		set
		{
			EAttributeEffect valueType = value.valueType;
			_Outer = value.eachLvValue[m_BagData.IntensifyVal1];
		}
	}

	public void UpdateBase()
	{
		InitItemIcon();
		MEquipment m_UIEquipmentInfo = UIs.GetUI<UIRoleMoreInfo>().m_UIEquipmentInfo;
		UIItemFrame component = Extension.GetComponent<UIItemFrame>(m_UIEquipmentInfo.m_Equipment[m_UIEquipmentInfo.m_EquipmentIndex - 1], "ItemFrameObj");
		// The hint on the equipment info view supplies the bag entry and item data that the rest
		// of the panel reads.
		m_BagData = m_UIEquipmentInfo.m_Hint.m_BagData;
		m_ItemData = m_UIEquipmentInfo.m_Hint.m_ItemData;
		ushort id = (ushort)m_BagData.Id;
		ItemUtil.SetItemLabelName(m_TitleLabel, id);
		ItemUtil.SetItemLabelColor(m_TitleLabel, id);
		// A nonzero tradeSearchType shows the label with text id 700000 plus the type. Zero hides
		// the label.
		if (m_ItemData.tradeSearchType != 0)
		{
			((Component)m_SaleOrNotLabel).gameObject.SetActive(true);
			m_SaleOrNotLabel.text = Text.Get(700000u + m_ItemData.tradeSearchType);
		}
		else
		{
			((Component)m_SaleOrNotLabel).gameObject.SetActive(false);
		}
		ItemUtil.SetItemRareLabel(m_ItemRareLabel, id);
		ItemUtil.SetItemLabelColor(m_ItemRareLabel, id);
		IntensifyData intensifyData = Singleton<Data>.Inst.m_IntensifyData[m_ItemData.outValueStrengthenID];
		// A level offset of 0 shows each attribute at the item's current intensify level.
		SetEAttributeEffect(intensifyData, m_OuterText, m_OuterHurt, 0, "[000000]", "[23582d]");
		intensifyData = Singleton<Data>.Inst.m_IntensifyData[m_ItemData.inValueStrengthenID];
		SetEAttributeEffect(intensifyData, m_WithinText, m_WithinHurt, 0, "[000000]", "[23582d]");
		// The upgrade icon shows from level 100 upward.
		if (m_BagData.IntensifyVal1 >= 100)
		{
			m_UpgradeIcon[0].SetActive(true);
		}
		else
		{
			m_UpgradeIcon[0].SetActive(false);
		}
		// Costs are evaluated for the next level, so level 4 passes 5 to the formulas.
		int[] value = new int[1]
		{
			m_BagData.IntensifyVal1 + 1
		};
		ushort[] array = new ushort[2];
		// Kinds below 20 use formulas 235 and 236, and all others use 283 and 284. Index 0 gives
		// the silver cost and index 1 the required count of item 33016.
		if ((byte)m_ItemData.kind < 20)
		{
			array[0] = 235;
			array[1] = 236;
		}
		else
		{
			array[0] = 283;
			array[1] = 284;
		}
		// When the owned count falls short of the requirement, the text gets the "[ff5555]" color
		// prefix.
		if (Singleton<Bag>.Inst.GetItemCount(33016) >= Function.GetFormulaResult(array[1], value))
		{
			m_StrengthenDemand.text = Singleton<Bag>.Inst.GetItemCount(33016).ToString() + "/" + Function.GetFormulaResult(array[1], value).ToString();
		}
		else
		{
			UILabel strengthenDemand = m_StrengthenDemand;
			strengthenDemand.text = "[ff5555]" + Singleton<Bag>.Inst.GetItemCount(33016).ToString() + "/" + Function.GetFormulaResult(array[1], value).ToString();
		}
		m_SilverDemand.text = Function.GetFormulaResult(array[0], value).ToString();
		((Component)m_ParticleSystem).gameObject.SetActive(false);
		UIs.GetUI<UIRoleMoreInfo>().m_UIEquipmentInfo.m_State = EEquipmentState.Strengthen;
	}

	private void InitItemIcon()
	{
		// The icon frame is created only once, then parented under m_ItemIconParent with unit
		// scale and zero local position.
		if (m_ItemIconScript == null)
		{
			GameObject itemFrameObj = UIs.GetUI<UIFrame>().GetItemFrameObj(false, false, true, false, false, true, true, false);
			m_ItemIconScript = itemFrameObj.GetComponent<UIItemFrame>();
			m_ItemIconScript.transform.parent = m_ItemIconParent;
			m_ItemIconScript.transform.localScale = Vector3.one;
			m_ItemIconScript.transform.localPosition = Vector3.zero;
			m_ItemIconScript.SetActive(true);
		}
	}

	public void OnClick_Return()
	{
		((Component)this).gameObject.SetActive(false);
		MEquipment m_UIEquipmentInfo = UIs.GetUI<UIRoleMoreInfo>().m_UIEquipmentInfo;
		m_UIEquipmentInfo.m_Hint.OnWarriorBGClicked(null);
		m_UIEquipmentInfo.OnUIEquipmentInfo(0);
	}

	public void OnClick_OneKeyStrengthen()
	{
		D.Log((object)"---------一鍵強化----------");
		// Assigning these before sending caches the pre-strengthen values, so later getter reads
		// report the gain from this point.
		m_Within = Singleton<Data>.Inst.m_IntensifyData[m_ItemData.inValueStrengthenID];
		m_Outer = Singleton<Data>.Inst.m_IntensifyData[m_ItemData.outValueStrengthenID];
		UIRoleMoreInfo uI = UIs.GetUI<UIRoleMoreInfo>();
		// Mode 2 marks the one-key request, against mode 1 in OnClick_Strengthen. The final
		// argument is always true here.
		uI.m_UIEquipmentInfo.SendStrengthen((byte)uI.m_RoleID, 2, (byte)uI.m_UIEquipmentInfo.m_EquipmentIndex,true);
	}

	public void OnClick_Strengthen(bool iOpenBuySilver=true)
	{
		D.Log((object)"---------強化----------");
		m_Within = Singleton<Data>.Inst.m_IntensifyData[m_ItemData.inValueStrengthenID];
		m_Outer = Singleton<Data>.Inst.m_IntensifyData[m_ItemData.outValueStrengthenID];
		UIRoleMoreInfo uI = UIs.GetUI<UIRoleMoreInfo>();
		// iOpenBuySilver is passed through unchanged to SendStrengthen.
		uI.m_UIEquipmentInfo.SendStrengthen((byte)uI.m_RoleID,  1, (byte)uI.m_UIEquipmentInfo.m_EquipmentIndex,iOpenBuySilver);
	}

	public void SetEAttributeEffect(IntensifyData iIntensifyData, UILabel iText, UILabel iValue, int iLV = 0, string _Color1 = "", string _Color2 = "")
	{
		EAttributeEffect valueType = iIntensifyData.valueType;
		// IntensifyVal1 + iLV must be a valid index into eachLvValue. _Color2 is passed for both
		// of the last two color arguments.
		iText.text = Function.GetAttributeText(iIntensifyData.valueType, _Color1, _Color2, _Color2, iIntensifyData.eachLvValue[m_BagData.IntensifyVal1 + iLV]).ToString();
	}
}
