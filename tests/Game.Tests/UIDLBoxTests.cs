/*
 * Builds a UIDLBox from bare components, picks its third download option and runs the engine loop
 * to see the box commit that choice to the settings by itself once its countdown ends.
 */
using UnityEngine;
using Xunit;

// The download choice (UIDLBox): its countdown.
public class UIDLBoxTests : ScreenFixture
{
	[Fact]
	public void DownloadBox_ConfirmsTheChosenSizeByItselfAfterItsCountdown()
	{
		UIDLBox box = Make<UIDLBox>("UIDLBox");
		Set(box, "m_Label_Time", Make<UILabel>("Time"));
		UILabel[] labels = new UILabel[3];
		UISprite[] checks = new UISprite[3];
		for (int i = 0; i < 3; i++)
		{
			labels[i] = Make<UILabel>("Label" + i);
			checks[i] = Make<UISprite>("Check" + i);
		}
		Set(box, "m_LabelCheckAy", labels);
		Set(box, "m_SpriteCheckAy", checks);
		Setting.Inst.SelectDLType = EBundleDLType.Sample;

		box.SetVisible(true, false);
		box.OnClickToggle(new GameObject("Toggle_DL_2"));
		Assert.True(checks[2].gameObject.activeSelf);
		Assert.False(checks[0].gameObject.activeSelf);

		// 290 ticks of 0.1 s is 29 s and Sample still holds; 30 more ticks (32 s in all) pass the
		// countdown's end.
		EngineLoop.Run(290, 0.1f);
		Assert.Equal(EBundleDLType.Sample, Setting.Inst.SelectDLType);
		EngineLoop.Run(30, 0.1f);
		Assert.Equal(EBundleDLType.Full, Setting.Inst.SelectDLType);
		Assert.Equal(ELanguage.Minnan, Setting.Inst.SoundLanguage);
	}
}
