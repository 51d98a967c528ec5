/*
 * Builds UIMysteryScroll in code with every transform and label it touches, and sets the role's
 * scroll levels and active slots. It then picks a slot and a series and checks the command sent.
 * Objects makes the named transforms for the slot and series arrays.
 */
using UnityEngine;
using Xunit;

// The mystery scroll (UIMysteryScroll): a skill put in a slot.
public class UIMysteryScrollTests : ScreenFixture
{
	private static Transform[] Objects(int iCount)
	{
		Transform[] objects = new Transform[iCount];
		for (int i = 0; i < iCount; i++)
			objects[i] = new GameObject("Obj" + i).transform;
		return objects;
	}

	[Fact]
	public void MysteryScroll_PuttingASkillThatSitsInAnotherSlot_SwapsTheTwoSlots()
	{
		UIMysteryScroll ui = new GameObject("UIMysteryScroll").AddComponent<UIMysteryScroll>();
		ui.m_Button_ActiveSkill = Objects(3);
		ui.m_Select_ActiveSkill = Objects(3);
		ui.m_Lock_ActiveSkill = Objects(3);
		ui.m_Button_ChooseSkill = Objects(6);
		ui.m_Select_ChooseSkill = Objects(6);
		ui.m_Equip_ChooseSkill = Objects(6);
		ui.m_Button_Upgrade = new GameObject("Upgrade").transform;
		ui.m_Button_ArrowLeft = new GameObject("Arrow_Left").transform;
		ui.m_Button_ArrowRight = new GameObject("Arrow_Right").transform;
		ui.m_Sprite_SkillSelect = Widget<UISprite>("Skill");
		ui.m_Label_SkillName = Widget<UILabel>("Name");
		ui.m_Label_SkillDescription_1 = Widget<UILabel>("Text1");
		ui.m_Label_SkillDescription_2 = Widget<UILabel>("Text2");
		// One four-entry SkillData array for each of the six series.
		for (int i = 0; i < 6; i++)
			ui.m_SkillData_AllSeries.Add(new SkillData[4]);
		// All three slots are unlocked so slot 3 can be picked.
		foreach (Transform locked in ui.m_Lock_ActiveSkill)
			locked.gameObject.SetActive(false);
		Role role = Singleton<Role>.Inst;
		role.m_MysteryScrollLevel = new byte[] { 0, 2, 0, 0, 1, 0 };
		// Slot 1 holds 2, slot 2 holds 5 and slot 3 is empty.
		role.m_MysteryScrollActive = new byte[] { 2, 5, 0 };

		// slot 3, then the second series, which already sits in slot 1
		ui.OnClickActiveSkill(ui.m_Button_ActiveSkill[2].gameObject);
		ui.OnClickChooseSkill(ui.m_Button_ChooseSkill[1].gameObject);

		Command sent = LastSent();
		Assert.Equal(new byte[] { 8, 8 }, new[] { sent.mainKind, sent.subKind });
		// 0, 5, 2 is the active array after the swap: slot 1 takes slot 3's empty value, slot 2
		// keeps 5 and slot 3 takes 2.
		Assert.Equal(new byte[] { 0, 5, 2 }, new[] { sent.packet.Get<byte>(), sent.packet.Get<byte>(), sent.packet.Get<byte>() });
	}
}
