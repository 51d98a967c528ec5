/*
 * Drives the in-game system settings screen: player info, avatar and frame picking, volume,
 * quality, subtitle and voice language, password change, notification toggles, gift codes,
 * Facebook linking, support mail, logout and resource download. OnLoadComplete builds everything
 * once and wires handlers. OnOpenUI refreshes the labels and controls from the Role and Setting
 * singletons each time the screen is shown. Each sub-panel opened from a button hides m_MainUI and
 * its close or cancel path shows it again. Server requests are built as Packets and sent through
 * ClientSocket.Send. Download and confirm dialogs report back through UICheckBox callbacks.
 */
using UnityEngine;
using System.Collections.Generic;

public class UISystem : UIController
{
	/// <summary>
	/// Local-space layout values. SortScrollViewPos uses the title, scroll view, frame and icon
	/// values to grid the picker lists, and InitHeroFrame uses the hero frame position.
	/// </summary>
	private const int HEROFRAME_POS_X = -433;
	private const int HEROFRAME_POS_Y = 180;
	private const int TITLE_POS_X = -249;
	private const int TITLE_GAP_Y = 66;
	private const int SCROLLVIEW_H = 215;
	private const int FRAME_POS_X = -188;
	private const int FRAME_POS_Y = 93;
	private const int FRAME_GAP_X = 306;
	private const int FRAME_GAP_Y = 96;
	/// <summary>
	/// Frames are laid out two per row and icons five per row; SortScrollViewPos wraps to a new row
	/// each time its running count reaches the column maximum.
	/// </summary>
	private const int FRAME_COL_MAX = 2;
	private const int ICON_POS_X = -199;
	private const int ICON_POS_Y = 93;
	private const int ICON_GAP_X = 97;
	private const int ICON_GAP_Y = 96;
	private const int ICON_COL_MAX = 5;
	/// <summary>
	/// OnClick_GiftCardSend uses the input length alone to pick the code type: 6 characters sends a
	/// Title code and 15 sends a RewardBox code; any other length is rejected.
	/// </summary>
	private const byte RECEIVE_LEN = 6;
	private const byte GIFTCARD_LEN = 15;
	//===============
	// 主角頭像Frame
	//===============
	public UIHeroFrame m_MyHeroFrame;
	//===============
	// 角色資訊
	//===============
	public UILabel m_RoleNameLabel;
	public UILabel m_RoleLvLabel;
	public UILabel m_RoleExpLabel;
	public UISlider m_ExpSlider;
	public UILabel m_RoleIDLabel;
	public UILabel m_ReceiveIDLabel;
	//===============
	// 頭像
	//===============
	byte m_IconBoxType;    // 0=None 1=Frame 2=Icon
	/// <summary>
	/// RecordID of the last unlocked item clicked in the picker. OnClick_ChangeIcon sends it for
	/// whichever slot m_IconBoxType names.
	/// </summary>
	byte m_IconBoxSelectID;
	public GameObject m_IconBoxObj;
	public UILabel m_IconBoxTitleLable;
	public GameObject m_SelectFrame;
	public GameObject m_EditFrameBtn;
	// 頭像框
	public GameObject m_FrameObj;
	/// <summary>
	/// Filled once in CreateIconComponent with one instantiated component per frame-type entry of
	/// the head icon data, and reused every time the picker opens.
	/// </summary>
	List<MIconComponent> m_FrameScriptList;
	public GameObject m_FrameScrollView;
	public UILabel m_FrameListTitle1;
	public UILabel m_FrameListTitle2;
	// 頭像
	public GameObject m_EditIconBtn;
	public GameObject m_IconObj;
	List<MIconComponent> m_IconScriptList;
	public GameObject m_IconScrollView;
	public UILabel m_IconListTitle1;
	public UILabel m_IconListTitle2;
	public UILabel m_IconListTitel3;
	//===============
	// 音量
	//===============
	public GameObject m_MusicMuteBtn;
	public UILabel m_MusicVolumeLabel;
	public UISlider m_MusicSlider;
	public GameObject m_SoundMuteBtn;
	public UILabel m_SoundVolumeLabel;
	public UISlider m_SoundSlider;
	//===============
	// 效能
	//===============
	public GameObject m_QualityObj;
	public UIToggle m_LowToggle;
	public UIToggle m_MediumToggle;
	public UIToggle m_HighToggle;
	//===============
	// 字幕
	//===============
	public UIToggle m_SubtitleOnToggle;
	public UIToggle m_SubtitleOffToggle;
	//===============
	// 語系
	//===============
	public UIToggle m_TaiwaneseToggle;
	public UIToggle m_MinnanToggle;
	//===============
	// 變更密碼
	//===============
	public GameObject m_PasswordBtn;
	public GameObject m_PasswordObj;
	public UIInput m_OldPWInput;
	public UIInput m_NewPWInput;
	public UIInput m_CheckNewPWInput;
	//===============
	// 推送設定
	//===============
	public GameObject m_NotificationsBtn;
	public GameObject m_NotificationsObj;
	public UIToggle[] m_NotificationsToggle;
	//===============
	// 兌換授權碼
	//===============
	public GameObject m_GiftCardBtn;
	public GameObject m_GiftCardObj;
	public UIInput m_GiftCardInput;
	//===============
	// 連結FaceBook
	//===============
	public GameObject m_FacebookBtn;
	//===============
	// 檔案補強
	//===============
	public GameObject m_ResourcesBtn;
	//===============
	// Email客服
	//===============
	public GameObject m_ServiceBtn;
	//===============
	// 登出
	//===============
	public GameObject m_LogoutBnt;
	//===============
	// 背景
	//===============
	public GameObject m_MainUI;
	//===============
	// 關閉
	//===============
	public GameObject m_CloseBtn;
	//===============
	// 問號
	//===============
	public GameObject m_QuestionBtn;

	/// <summary>
	/// Buttons are taken by index in SetButtonVersion, which then overwrites the named button
	/// fields with these entries.
	/// </summary>
	public GameObject[] m_ButtonArray;

	/// <summary>
	/// Pending server values for two notification toggles: 0 when the toggle is on, 1 when it is
	/// off. OnClick_ConfirmNotifications sets them, and SendSetComeBack writes them into the local
	/// settings as booleans.
	/// </summary>
	byte BattleRank;
	byte Shake;

	/// <summary>
	/// 按鈕版位更換
	/// </summary>
	private void SetButtonVersion()
	{
		// Text IDs for the button labels, by index into m_ButtonArray. A zero entry hides that
		// button, so slots 1 and 2 are hidden, and any button past the ninth is hidden as well.
		uint[] tNameArray = new uint[9]{537, 0, 0, 540, 258, 261, 262, 259, 263};

		// Slots 1 and 2 get no named field. Slot 0 is assigned here and then forced hidden at the
		// end of the method even though it has a label ID.
		m_ResourcesBtn = m_ButtonArray[0];

		m_NotificationsBtn = m_ButtonArray[3];
		m_PasswordBtn = m_ButtonArray[4];
		m_LogoutBnt = m_ButtonArray[5];
		m_ServiceBtn = m_ButtonArray[6];
		m_FacebookBtn = m_ButtonArray[7];
		m_GiftCardBtn = m_ButtonArray[8];

		for(byte i = 0 ; i < m_ButtonArray.Length ; ++i)
		{
			if (i < tNameArray.Length) 
			{
				if (tNameArray[i] != 0)
				{
					m_ButtonArray[i].transform.FindChild("Animation/Label").GetComponent<UILabel>().text = Text.Get(tNameArray[i]);
					m_ButtonArray[i].SetActive(true);
				}
				else m_ButtonArray[i].SetActive(false);
			}
			else m_ButtonArray[i].SetActive(false);
		}

		m_ResourcesBtn.SetActive(false);
	}
	/// <summary>
	/// Order matters. SetButtonVersion replaces the button fields from m_ButtonArray, so InitEvent
	/// must run after it to attach click handlers to those buttons. InitHeroFrame needs
	/// m_EditFrameBtn to find its parent.
	/// </summary>
	protected override void OnLoadComplete()
	{
		InitHeroFrame(); 
		CreateIconComponent();
		SetButtonVersion();
		InitEvent();
	}
	// on show user interface
	protected override void OnOpenUI(bool callByPrevius, object[] paramList)
	{
		// Runs on every show, so all labels and toggles are rebuilt from the current Role and
		// Setting state.
		base.OnOpenUI(callByPrevius, paramList);
		SetPlayerInfo();
		LoadVolumeSetting();
		LoadQualitySetting();
		LoadSubtitleSetting();
		LoadLanguageSetting();

		CheckGenderiCON();

		// While the role's m_IOS_Submittal flag is set, the receive-ID label and the Facebook and
		// gift card buttons are hidden; otherwise they are shown again.
		if(Singleton<Role>.Inst.m_IOS_Submittal)
		{
			m_ReceiveIDLabel.SetActive(false);
			m_FacebookBtn.SetActive(false);
			m_GiftCardBtn.SetActive(false);
		}
		else
		{
			m_ReceiveIDLabel.SetActive(true);
			m_FacebookBtn.SetActive(true);
			m_GiftCardBtn.SetActive(true);
		}
	}
	// on hide user interface
	protected override bool OnCloseUI (object[] paramList)
	{
		return base.OnCloseUI (paramList);
	}
	/// <summary>
	/// 初始化個人圖
	/// </summary>
	public void InitHeroFrame()
	{
		// Borrows the hero frame object owned by UIFrame and reparents it beside the edit-frame
		// button at a fixed local position, with its scale reset to one.
		m_MyHeroFrame = UIs.GetUI<UIFrame>().GetHeroFrameObj().GetComponent<UIHeroFrame>();
		m_MyHeroFrame.transform.parent = m_EditFrameBtn.transform.parent;
		m_MyHeroFrame.transform.localScale = Vector3.one;
		m_MyHeroFrame.transform.localPosition = new Vector3(HEROFRAME_POS_X, HEROFRAME_POS_Y);
	}
	/// <summary>
	/// 讀取音量數值
	/// </summary>
	public void LoadVolumeSetting()
	{
		m_MusicSlider.value = Singleton<Setting>.Inst. musicVolume;
		m_SoundSlider.value = Singleton<Setting>.Inst.soundVolume;
		// A toggle value of true means muted, so each toggle shows the inverse of the enable flag.
		m_MusicMuteBtn.GetComponent<UIToggle>().value = Singleton<Setting>.Inst.musicEnable == false;
		m_SoundMuteBtn.GetComponent<UIToggle>().value = Singleton<Setting>.Inst.soundEnable == false;
	}
	/// <summary>
	/// 讀取畫質設定
	/// </summary>
	public void LoadQualitySetting()
	{
		// Each Load method calls its Set counterpart with the stored value. That value equals the
		// current setting, so the Set method only resyncs the toggles and shows no message.
		SetQuality(Singleton<Setting>.Inst. quality);
	}
	/// <summary>
	/// 讀取字幕設定
	/// </summary>
	public void LoadSubtitleSetting()
	{
		SetSubtitle(Singleton<Setting>.Inst.ShowSubtitle);
	}
	/// <summary>
	/// 讀取語系設定
	/// </summary>
	public void LoadLanguageSetting()
	{
		SetLineage(Singleton<Setting>.Inst.SoundLanguage);
	}
	/// <summary>
	/// 讀取推送設定值
	/// </summary>
	public void LoadNotificationsSetting()
	{
		// Reads nine notification flags, casting each toggle index directly to ENotifications, so
		// m_NotificationsToggle must hold at least nine entries in enum order.
		for (int i = 0; i < 9; i++)
		{
			m_NotificationsToggle[i].value = Singleton<Setting>.Inst.GetNotification((ENotifications)i);		
		}
	}
	/// <summary>
	/// 初始化事件
	/// </summary>
	void InitEvent()
	{
		// 編輯頭像
		UIEventListener.Get(m_EditIconBtn).onClick = OnClick_OpenEditIcon;
		UIEventListener.Get(m_EditFrameBtn).onClick = OnClick_OpenEditIcon;
		// 頭像變更確認
		UIEventListener.Get(m_IconBoxObj.FindChild("G01/Animation/Btn_Yes").gameObject).onClick = OnClick_ChangeIcon;
		UIEventListener.Get(m_IconBoxObj.FindChild("G01/Animation/Btn_No").gameObject).onClick = OnClick_CloseIconBox;
		// 設定音量
		UIEventListener.Get(m_MusicMuteBtn).onClick = OnClick_Mute;
		UIEventListener.Get(m_SoundMuteBtn).onClick = OnClick_Mute;
		// Slider changes go through EventDelegate lists, so they keep the stored mute state and
		// only change the volume.
		EventDelegate.Add(m_MusicSlider.onChange, OnMusicVolumeChange);
		EventDelegate.Add(m_SoundSlider.onChange, OnSoundVolumeChange);
		// 設定畫質
		UIEventListener.Get(m_LowToggle.gameObject).onClick = OnClick_Quality;
		UIEventListener.Get(m_MediumToggle.gameObject).onClick = OnClick_Quality;
		UIEventListener.Get(m_HighToggle.gameObject).onClick = OnClick_Quality;
		// 設定字幕
		UIEventListener.Get(m_SubtitleOnToggle.gameObject).onClick = OnClick_Subtitle;
		UIEventListener.Get(m_SubtitleOffToggle.gameObject).onClick = OnClick_Subtitle;
		// 設定語系
		UIEventListener.Get(m_TaiwaneseToggle.gameObject).onClick = OnClick_Language;
		UIEventListener.Get(m_MinnanToggle.gameObject).onClick = OnClick_Language;
		// 變更密碼
		UIEventListener.Get(m_PasswordBtn).onClick = OnClick_Password;
		UIEventListener.Get(m_PasswordObj.FindChild("G01/Animation/Btn_Yes").gameObject).onClick = OnClick_EditPassword;
		UIEventListener.Get(m_PasswordObj.FindChild("G01/Animation/Btn_No").gameObject).onClick = OnClick_ClosePassword;
		// 推送設定
		UIEventListener.Get(m_NotificationsBtn).onClick = OnClick_OpenNotifications;
		UIEventListener.Get(m_NotificationsObj.FindChild("G01/Animation/Btn_Yes").gameObject).onClick = OnClick_ConfirmNotifications;
		UIEventListener.Get(m_NotificationsObj.FindChild("G01/Animation/Btn_No").gameObject).onClick = OnClick_CloseNotifications;
		// 兌換授權碼
		UIEventListener.Get(m_GiftCardBtn).onClick = OnClick_GiftCard;
		UIEventListener.Get(m_GiftCardObj.FindChild("G01/Animation/Btn_Yes").gameObject).onClick = OnClick_GiftCardSend;
		UIEventListener.Get(m_GiftCardObj.FindChild("G01/Animation/Btn_No").gameObject).onClick = OnClick_CloseGiftCard;
		EventDelegate.Add(m_GiftCardInput.onChange, OnGiftCard_Input);
		// 連結FaceBook
		UIEventListener.Get(m_FacebookBtn).onClick = OnClick_Facebook;
		// Email客服
		UIEventListener.Get(m_ServiceBtn).onClick = OnClick_m_Service;
		// 登出
		UIEventListener.Get(m_LogoutBnt).onClick = OnClick_Logout;
		// 關閉
		UIEventListener.Get(m_CloseBtn).onClick = OnClick_CloseUI;
		// 問號
		UIEventListener.Get(m_QuestionBtn).onClick = OnClick_Question;
		//檔案補強
		UIEventListener.Get(m_ResourcesBtn).onClick = OnClick_Resources;

	}
	public void CheckGenderiCON()
	{
		if (m_IconScriptList.Count > 1) {
			// The first icon component gets value 2 for EGender.Boy and 3 otherwise.
			m_IconScriptList[0].CheckGenderiCON(Singleton<Role>.Inst.appearanceData.gender==EGender.Boy ? (byte)2 : (byte)3); 
		}
	}
	/// <summary>
	/// 建立Avatar Component
	/// </summary>
	public void CreateIconComponent()
	{
		m_FrameScriptList = new List<MIconComponent>();
		m_IconScriptList = new List<MIconComponent>();
		GameObject tObj;
		byte tSex =1;
		// tSex is 1 unless the gender enum's byte value is 0, in which case it is 2. It is matched
		// against Option for type 3 entries below.
		if ((byte)Singleton<Role>.Inst.appearanceData.gender == 0)
		{
			tSex=2;
		}

		// Head icon data types 1 and 4 become frames; types 2 and 3 become icons. Any other type
		// is ignored.
		foreach (HeadIconDataType tData in Singleton<Data>.Inst.m_HeadIconData.Values)
		{
			switch (tData.Type)
			{
			// 頭像框
			case 1:
			case 4:
				tObj = Instantiate(m_FrameObj) as GameObject;
				tObj.GetComponent<MIconComponent>().RecordID = tData.ID;
				UIEventListener.Get(tObj).onClick = OnSlectIcon;
				m_FrameScriptList.Add(tObj.GetComponent<MIconComponent>());
				break;
			// 頭像-兩性
			case 2:
			case 3:
				// Type 2 icons are always added. A type 3 icon is added only when its Option
				// equals tSex.
				if (tData.Type == 3 && tData.Option != tSex)
					break;
				tObj = Instantiate(m_IconObj) as GameObject;
				tObj.GetComponent<MIconComponent>().RecordID = tData.ID;
				UIEventListener.Get(tObj).onClick = OnSlectIcon;
				m_IconScriptList.Add(tObj.GetComponent<MIconComponent>());
				break;

			}
		}
		// The list titles are moved under the scroll view of the first created item. This reads
		// index 0 of both lists, so the data must yield at least one frame and one icon.
		m_FrameListTitle1.transform.parent = m_FrameScriptList[0].m_ScrollViewParent.transform;
		m_FrameListTitle2.transform.parent = m_FrameScriptList[0].m_ScrollViewParent.transform;
		m_IconListTitle1.transform.parent = m_IconScriptList[0].m_ScrollViewParent.transform;
		m_IconListTitle2.transform.parent = m_IconScriptList[0].m_ScrollViewParent.transform;
		m_IconListTitel3.transform.parent = m_IconScriptList[0].m_ScrollViewParent.transform;
	}
	/// <summary>
	/// 設定玩家資訊
	/// </summary>
	public void SetPlayerInfo()
	{
		if (m_MyHeroFrame != null)
			m_MyHeroFrame.SetPlayRoleInfo();
		
		m_RoleNameLabel.text = Singleton<Role>.Inst.appearanceData.name;
		m_RoleLvLabel.text = string.Format(Text.Get(248), Singleton<Role>.Inst.roleData.level);
		m_RoleIDLabel.text = string.Format(Text.Get(249), Singleton<Role>.Inst.roleId);
		m_ReceiveIDLabel.text = string.Format(Text.Get(250), Singleton<Role>.Inst.roleData.giftCode);
		// If the next level still has an entry in lvData, the percentage is shown to one decimal;
		// for example, an expRate of 0.456 becomes "45.6". With no next entry the label reads 0%
		// and the bar is hidden.
		if (Singleton<Data>.Inst.lvData.ContainsKey((ushort)(Singleton<Role>.Inst.roleData.level + 1)))
		{
			m_RoleExpLabel.text = string.Format(Text.Get(253), (Singleton<Role>.Inst.roleData.expRate * 100.0F).ToString("#0.0"));
			m_ExpSlider.SetActive(true);
		}
		else
		{
			m_RoleExpLabel.text = "0%";
			m_ExpSlider.SetActive(false);
		}
		m_ExpSlider.value = Singleton<Role>.Inst.roleData.expRate;
	}
	/// <summary>
	/// iKind 1 stores music and 2 stores sound; any other value does nothing. The value is written
	/// into Setting first, then the label and mute toggle are refreshed from it.
	/// </summary>
	public void SetVolume(byte iKind, float iVolume, bool iIsEnable = true)
	{
		switch (iKind)
		{
			// 音樂
		case 1:
			Singleton<Setting>.Inst.musicEnable = iIsEnable;
			Singleton<Setting>.Inst.musicVolume = iVolume;
			// The percentage is truncated rather than rounded; for example, a value of 0.757 shows
			// 75.
			m_MusicVolumeLabel.text = string.Format(Text.Get(253), (int)(iVolume * 100.0F));
			m_MusicMuteBtn.GetComponent<UIToggle>().value = Singleton<Setting>.Inst.musicEnable == false;
			break;
			// 音效
		case 2:
			Singleton<Setting>.Inst.soundEnable = iIsEnable;
			Singleton<Setting>.Inst.soundVolume = iVolume;
			m_SoundVolumeLabel.text = string.Format(Text.Get(253), (int)(iVolume * 100.0F));
			m_SoundMuteBtn.GetComponent<UIToggle>().value = Singleton<Setting>.Inst.soundEnable == false;
			break;
		}
	}
	/// <summary>
	/// 設定畫質
	/// </summary>
	/// <param name="iValue">Value.</param>
	public void SetQuality(EQuality iValue)
	{
		// Only a real change is stored and announced. The message text ID is the enum's byte value
		// plus 395. The toggles are resynced either way, so a click on the already active option
		// just re-checks it.
		if (Singleton<Setting>.Inst.quality != iValue)
		{
			Singleton<Setting>.Inst.quality = iValue;
			UIs.AddCenterMessage(Text.Get((byte)iValue + 395u), false);
		}
		m_LowToggle.value = iValue == EQuality.Low;
		m_MediumToggle.value = iValue == EQuality.Medium;
		m_HighToggle.value = iValue == EQuality.High;
	}
	/// <summary>
	/// 設定字幕
	/// </summary>
	/// <param name="iIsOn">Value.</param>
	public void SetSubtitle(bool iIsOn)
	{
		// Same pattern as SetQuality: the setting is stored and a message shown only when the
		// value changes, while both toggles always reflect iIsOn.
		if (Singleton<Setting>.Inst.ShowSubtitle != iIsOn)
		{
			Singleton<Setting>.Inst.ShowSubtitle = iIsOn;
			UIs.AddCenterMessage(iIsOn ? Text.Get(2368) : Text.Get(2369), false);
		}
		m_SubtitleOnToggle.value = iIsOn;
		m_SubtitleOffToggle.value = !iIsOn;
	}
	/// <summary>
	/// 設定語系
	/// </summary>
	/// <param name="iLanguage">Value.</param>
	public void SetLineage(ELanguage iLanguage)
	{
		// Stores the voice language only on change. The two toggles are set independently from the
		// enum, so a language other than Traditional or Minnan clears both.
		if (Singleton<Setting>.Inst.SoundLanguage != iLanguage)
		{
			Singleton<Setting>.Inst.SoundLanguage = iLanguage;
			UIs.AddCenterMessage(iLanguage == ELanguage.Traditional ? Text.Get(536) : Text.Get(535), false);
		}
		m_TaiwaneseToggle.value = iLanguage == ELanguage.Traditional ? true : false;
		m_MinnanToggle.value = iLanguage == ELanguage.Minnan ? true : false;
	}
	/// <summary>
	/// 更動滑動條位置
	/// </summary>
	public void SortScrollViewPos(byte iKind, List<MIconComponent> iScriptList)
	{
		// 種類如果不是1 or 2  return
		if (iKind < 1 || iKind > 2)
			return;
		
		// iKind 1 lays out frames and iKind 2 lays out icons. The method first hides all titles,
		// so an empty list leaves the picker with no headers.
		UILabel tTitle1 = iKind==1 ? m_FrameListTitle1 : m_IconListTitle1;
		UILabel tTitle2 = iKind==1 ? m_FrameListTitle2 : m_IconListTitle2;
		
		tTitle1.SetActive(false);
		tTitle2.SetActive(false);
		m_IconListTitel3.SetActive(false);
		
		// 如果沒有半個頭像 return
		if (iScriptList.Count == 0) 
			return;
		
		// Lays the list out in two passes: unlocked items first under title 1, then locked items
		// under title 2. Each group starts with its title row and wraps into rows of tColMax
		// items.
		byte tCount;
		int tCurrentPos_X;
		int tCurrentPos_Y = iKind == 1 ? FRAME_POS_Y : ICON_POS_Y;
		int tStartPos_X = iKind == 1 ? FRAME_POS_X : ICON_POS_X;
		int tFrameColGap = iKind == 1 ? FRAME_GAP_X : ICON_GAP_X;
		int tFrameRowGap = iKind == 1 ? FRAME_GAP_Y : ICON_GAP_Y;
		int tColMax = iKind == 1 ? FRAME_COL_MAX : ICON_COL_MAX;
		
		// Both start rows are 93, so comparing against FRAME_POS_Y tells whether the first pass
		// placed anything. The separating gap is added only in that case.
		for (byte j = 0; j < 2; j++)
		{
			// 假如發現第二種以上(j=1) , 要區隔開一個空間
			if (j == 1 && tCurrentPos_Y != FRAME_POS_Y)
			{
				// For frames this moves up by 96 - 10 = 86 units.
				tCurrentPos_Y-=(tFrameRowGap-10);
			}
			// 初始化
			tCount= 0;
			tCurrentPos_X = tStartPos_X;
			// 依陣列長道排序
			for (byte i = 0; i < iScriptList.Count; i++)
			{
				// 只在第一次區分是否鎖住
				if (j == 0)
				{
					// Lock state is refreshed only in the first pass; the second pass relies on
					// the IsUnlock values set here.
					iScriptList[i].CheckIconLockState();
				}
				// 不符合條件則不做之後的動作
				if ((j == 0 && !iScriptList[i].IsUnlock) || (j == 1 && iScriptList[i].IsUnlock))
					continue;
				
				// 假如是該組第一個 , 記錄下個位置並輸入文字
				if (tCount == 0)
				{
					// The first item of each group places that group's title at the current row
					// and moves the row down by TITLE_GAP_Y before the item is placed.
					UILabel tLabel = j == 0 ? tTitle1 : tTitle2;
					tLabel.SetActive(true);
					tLabel.transform.localPosition = new Vector3(TITLE_POS_X, tCurrentPos_Y);
					// 假如為Icon 輸入新文字
					if (iKind == 2 && j == 1)
					{
						m_IconListTitel3.SetActive(true);
						// The third icon title is shown only beside the locked-icons header and
						// sits 3 units lower at a fixed x of -109.
						m_IconListTitel3.transform.localPosition = new Vector3(-109, tCurrentPos_Y-3);
					}
					tCurrentPos_Y-=TITLE_GAP_Y;
				}
				// 更動位置
				iScriptList[i].transform.localPosition = new Vector3(tCurrentPos_X, tCurrentPos_Y);
				// 計.更新.位置.計數
				++tCount;
				// With icons (start -199, gap 97, five columns), after the 1st item tCount is 1,
				// so x becomes -102 and y stays. After the 5th item tCount is 5, so x returns to
				// -199 and y drops by 96 to start the next row.
				tCurrentPos_X = tCount % tColMax == 0 ? tStartPos_X : tStartPos_X + tCount % tColMax * tFrameColGap;
				tCurrentPos_Y-= tCount % tColMax == 0 ? tFrameRowGap : 0;			
			}
		}
		
		// 重設位置
		SpringPanel.Begin (iScriptList[0].m_ScrollViewParent.gameObject, Vector3.zero, 13f).strength = 8f;
		// Before this, the spring snaps the scroll view back to the origin. Scrolling is enabled
		// only when the layout ends below the visible height. For example, a final y of -250 gives
		// 215 - 250 = -35, which enables it, while -100 leaves it disabled.
		iScriptList[0].m_ScrollViewParent.enabled = SCROLLVIEW_H + tCurrentPos_Y < 0;
	}
	/// <summary>
	/// 搜尋現在iCON是否存在 並改變位置及顯示
	/// </summary>
	public bool SearchNowSelectIcon(List<MIconComponent> iScriptList)
	{
		// Picks the current frame ID when the frame picker is open and the current icon ID
		// otherwise. It selects the first item with that RecordID, and returns false if none
		// matches.
		byte tNowIconID = m_IconBoxType == 1 ? Singleton<Role>.Inst.roleData.frameID : Singleton<Role>.Inst.roleData.iconID;
		for (int i = 0; i < iScriptList.Count; i++) 
		{
			if (tNowIconID == iScriptList[i].RecordID)
			{
				OnSlectIcon(iScriptList[i].gameObject);
				return true;	
			}
		}
		return false;
	}
	/// <summary>
	/// 開啟頭像編輯面板
	/// </summary>
	/// <param name="iObj">I object.</param>
	public void OnClick_OpenEditIcon(GameObject iObj)
	{
		// The clicked button decides the mode. Only m_EditFrameBtn opens frames; any other sender,
		// including m_EditIconBtn, opens icons.
		m_MainUI.SetActive(false);
		m_IconBoxObj.SetActive(true);
		
		if (iObj == m_EditFrameBtn)
		{
			m_IconBoxType = 1;
			m_IconBoxTitleLable.text = Text.Get(252);
			SortScrollViewPos(m_IconBoxType, m_FrameScriptList);
			m_FrameScrollView.SetActive(m_IconBoxType == 1);
			// If the current ID is not in the list, the highlight is hidden. A match that is
			// locked also leaves the highlight where it was, because OnSlectIcon ignores locked
			// items.
			if (!SearchNowSelectIcon(m_FrameScriptList))
				m_SelectFrame.SetActive(false);
		}
		else
		{
			m_IconBoxType = 2;
			m_IconBoxTitleLable.text = Text.Get(251);
			// After layout, the icon branch first selects icon 0 as a default and then tries to
			// move the selection to the role's current icon.
			SortScrollViewPos(m_IconBoxType, m_IconScriptList);
			// 設定初始化 顯示第一個Icon
			OnSlectIcon(m_IconScriptList[0].gameObject);
			m_IconScrollView.SetActive(m_IconBoxType == 2);
			if (!SearchNowSelectIcon(m_IconScriptList))
				m_SelectFrame.SetActive(false);
		}
	}
	public void OnSlectIcon(GameObject iObj)
	{
		MIconComponent tIcon = iObj.GetComponent<MIconComponent>();
		// Locked items are ignored, leaving the previous selection and highlight unchanged.
		if (!tIcon.IsUnlock)
			return;
		m_IconBoxSelectID = tIcon.RecordID;
		// The highlight is reparented under the chosen item and reset to its origin, so it scrolls
		// with that item.
		m_SelectFrame.transform.parent = iObj.transform;
		m_SelectFrame.transform.localScale = Vector3.one;
		m_SelectFrame.transform.localPosition = Vector3.zero;
		m_SelectFrame.SetActive(true);
	}
	/// <summary>
	/// 頭像變更確認
	/// </summary>
	/// <param name="iObj">I object.</param>
	public void OnClick_ChangeIcon(GameObject iObj)
	{
		// Only the slot being edited takes the picked ID; the other keeps the role's current
		// value. The packet carries the icon ID first, then the frame ID.
		byte tFrameID = m_IconBoxType == 1 ? m_IconBoxSelectID : Singleton<Role>.Inst.roleData.frameID;
		byte tIconID =  m_IconBoxType == 2 ? m_IconBoxSelectID : Singleton<Role>.Inst.roleData.iconID;
		Packet tSend = new Packet();
		tSend.Add(tIconID);
		tSend.Add(tFrameID);
		ClientSocket.Send(2, 51, tSend, true, true);
	}
	/// <summary>
	/// 關閉頭像編輯面板
	/// </summary>
	/// <param name="iObje">I object.</param>
	public void OnClick_CloseIconBox(GameObject iObje = null)
	{
		// Hides both scroll views, so the next open shows only the one its branch re-enables.
		m_MainUI.SetActive(true);
		m_IconBoxObj.SetActive(false);
		m_IconScrollView.SetActive(false);
		m_FrameScrollView.SetActive(false);
	}
	/// <summary>
	/// 背景音樂音量改變
	/// </summary>
	public void OnMusicVolumeChange()
	{
		// Keeps the stored enable flag and only updates the volume; the mute buttons are what flip
		// it.
		SetVolume(1, m_MusicSlider.value, Singleton<Setting>.Inst.musicEnable);
	}
	/// <summary>
	/// 音效音量改變
	/// </summary>
	public void OnSoundVolumeChange()
	{
		SetVolume(2, m_SoundSlider.value, Singleton<Setting>.Inst.soundEnable);
	}
	/// <summary>
	/// 點擊靜音鈕
	/// </summary>
	/// <param name="iObj">I object.</param>
	public void OnClick_Mute(GameObject iObj)
	{
		if (iObj == m_MusicMuteBtn)
		{
			// Flips the enable flag and keeps the slider's current volume.
			SetVolume(1, m_MusicSlider.value, !Singleton<Setting>.Inst.musicEnable);
		}
		else if (iObj == m_SoundMuteBtn)
		{
			SetVolume(2, m_SoundSlider.value, !Singleton<Setting>.Inst.soundEnable);
		}
	}
	/// <summary>
	/// 設定畫質事件
	/// </summary>
	/// <param name="iObj">I object.</param>
	public void OnClick_Quality(GameObject iObj)
	{
		if (iObj == m_LowToggle.gameObject)
			SetQuality(EQuality.Low);
		else if (iObj == m_MediumToggle.gameObject)
			SetQuality(EQuality.Medium);
		else if (iObj == m_HighToggle.gameObject)
			SetQuality(EQuality.High);
	}
	/// <summary>
	/// 設定字幕事件
	/// </summary>
	/// <param name="iObj">I object.</param>
	public void OnClick_Subtitle(GameObject iObj)
	{
		if (iObj == m_SubtitleOnToggle.gameObject)
			SetSubtitle(true);
		else if (iObj == m_SubtitleOffToggle.gameObject)
			SetSubtitle(false);
	}
	/// <summary>
	/// 設定語系事件
	/// </summary>
	/// <param name="iObj">I object.</param>
	public void OnClick_Language(GameObject iObj)
	{
        // Choosing Minnan applies it first. If audio downloads are not Full and the AUDIO_TW
        // package is missing, it reverts to Traditional and asks whether to download that package.
        if (iObj == m_TaiwaneseToggle.gameObject)
		{
			SetLineage(ELanguage.Traditional);
		}
		else if (iObj == m_MinnanToggle.gameObject)
		{
            SetLineage(ELanguage.Minnan);
            if (Singleton<Setting>.Inst.SelectDLType != EBundleDLType.Full && !RMSGlobal.IsDLPackage(EBundlePackage.AUDIO_TW))
            {
                SetLineage(ELanguage.Traditional);//switch to mandarin
                UIs.OpenUI <UICheckBox>(Text.Get(555), Text.Get(556), Text.Get(111), Text.Get(112), string.Empty, new UICheckBox.CheckCallback(Callback_DLLanguage), new EBundlePackage[]{ EBundlePackage.AUDIO_TW });//download minnan 
            }
        }
	}
    /// <summary>
    /// The dialog is closed first. True opens the downloader with the parameterless SetLineage as
    /// its callback, and False reapplies Traditional; other results only close the dialog.
    /// </summary>
    public void Callback_DLLanguage(UICheckBox.ECheckResult iResult, System.Object iParam, bool iExtraCheck)
    {
        UIs.CloseUI<UICheckBox>();
        switch (iResult)
        {
            case UICheckBox.ECheckResult.True:			
                UIs.OpenUI<UIDLAssetsBundle>((EBundlePackage[])iParam, new UIDLAssetsBundle.Callback(SetLineage), 544u, 566u);
                break;
            case UICheckBox.ECheckResult.False:
                SetLineage(ELanguage.Traditional);
                break;
        }
    }
    /// <summary>
    /// Parameterless overload matching the downloader callback; it applies Minnan once the callback
    /// runs.
    /// </summary>
    public void SetLineage()
    {
        SetLineage(ELanguage.Minnan);
    }
	/// <summary>
	/// 密碼變更開啟
	/// </summary>
	/// <param name="iObj">I object.</param>
	public void OnClick_Password(GameObject iObj)
	{
		m_MainUI.SetActive(false);
		m_PasswordObj.SetActive(true);
		// The old-password field is prefilled with the stored login password, and the popup label
		// is formatted with the login account.
		m_OldPWInput.value = Singleton<Role>.Inst.loginPassword;
		m_NewPWInput.value = string.Empty;
		m_CheckNewPWInput.value = string.Empty;
		m_PasswordObj.FindChild("G01/Animation/Label").GetComponent<UILabel>().text = string.Format(Text.Get(379), Singleton<Role>.Inst.loginAccount);
	}
	/// <summary>
	/// 密碼變更確認
	/// </summary>
	/// <param name="iObj">I object.</param>
	public void OnClick_EditPassword(GameObject iObj)
	{
		// 舊密碼沒打
		if (string.IsNullOrEmpty(m_OldPWInput.value))
		{
			// Checks run in order: each empty field reports its own message and stops. A current
			// password that differs ignoring case clears only the old field, and a confirmation
			// mismatch clears both new fields.
			UIs.AddCenterMessage(Text.Get(337), false);
			return;
		}
		// 新密碼沒打
		if (string.IsNullOrEmpty(m_NewPWInput.value))
		{
			UIs.AddCenterMessage(Text.Get(338), false);
			return;
		}
		// 確認密碼沒打
		if (string.IsNullOrEmpty(m_CheckNewPWInput.value))
		{
			UIs.AddCenterMessage(Text.Get(339), false);
			return;
		}
		// 當前密碼不一致
		if (string.Compare(m_OldPWInput.value, Singleton<Role>.Inst.loginPassword, true) != 0)
		{
			m_OldPWInput.value = string.Empty;
			UIs.AddCenterMessage(Text.Get(340), false);
			return;
		}
		// 兩次密碼不相同
		if (string.Compare(m_NewPWInput.value, m_CheckNewPWInput.value, true) != 0)
		{
			m_NewPWInput.value = string.Empty;
			m_CheckNewPWInput.value = string.Empty;
			UIs.AddCenterMessage(Text.Get(341), false);
			return;
		}
		
		Packet tSend = new Packet();
		// Both passwords are lowercased before sending, matching the case-insensitive comparisons
		// above.
		tSend.Add((byte)2);
		// 英文全改小寫
		tSend.Add(m_OldPWInput.value.ToLower());
		tSend.Add(m_NewPWInput.value.ToLower());
		ClientSocket.Send(2, 11, tSend, true, true);
	}
	/// <summary>
	/// 密碼變更關閉
	/// </summary>
	/// <param name="iObj">I object.</param>
	public void OnClick_ClosePassword(GameObject iObj = null)
	{
		m_MainUI.SetActive(true);
		m_PasswordObj.SetActive(false);
	}
	/// <summary>
	/// 點擊FaceBook按鈕
	/// </summary>
	/// <param name="iObj">I object.</param>
	public void OnClick_Facebook(GameObject iObj)
	{
		// 領過獎勵不執行
		if (Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray , 1211))
		{
			// The same message is shown whether the stored role flag 1211 is set or the login
			// account already contains "@fb"; in both cases no dialog opens.
			UIs.AddCenterMessage(Text.Get(2238), false);
			return;
		}
		// 已連結過不執行
		if (Singleton<Role>.Inst.loginAccount.Contains("@fb"))
		{
			UIs.AddCenterMessage(Text.Get(2238), false);
			return;
		}

		m_MainUI.SetActive(false);
		UIs.OpenUI <UICheckBox>(Text.Get(259), Text.Get(312), Text.Get(111), Text.Get(112), string.Empty, new UICheckBox.CheckCallback(OnClick_FacebookConfirm));
	}
	void OnClick_FacebookConfirm(UICheckBox.ECheckResult result, System.Object param, bool extraCheck)
	{
		// The dialog is closed and the main UI restored whatever the answer. Only True starts the
		// Facebook login, whose result arrives later in FBLoginCallback.
		if (result == UICheckBox.ECheckResult.True)
		{
			Singleton<FBs>.Inst.Login(FBLoginCallback);
		}
		UIs.CloseUI<UICheckBox>();
		m_MainUI.SetActive(true);
	}
	void FBLoginCallback(bool result)
	{
		// A failed login sends nothing. On success the account marker byte and the access token
		// are sent.
		if(result == false)
		{
			return;
		}
		Packet tSend = new Packet();
		tSend.Add((byte)EAccountMarker.Facebook);
		tSend.Add(Singleton<FBs>.Inst.AccessToken);
		ClientSocket.Send(2, 8, tSend, true, true);
	}
	/// <summary>
	/// 點擊推送設定
	/// </summary>
	/// <param name="iObj">I object.</param>
	public void OnClick_OpenNotifications(GameObject iObj)
	{
		// Toggles are reloaded from local settings on each open, so unconfirmed changes from an
		// earlier visit are discarded.
		m_MainUI.SetActive(false);
		LoadNotificationsSetting();
		m_NotificationsObj.SetActive(true);
	}
	/// <summary>
	/// 確認推送設定
	/// </summary>
	/// <param name="iObj">I object.</param>
	public void OnClick_ConfirmNotifications(GameObject iObj)
	{
		// Toggles 3 and 4 are not saved locally here; they only fill the Shake and BattleRank
		// bytes sent to the server. All other toggles are written straight into the local
		// settings.
		for (int i = 0; i < 9; i++)
		{
			if (i == 3) 
			            BattleRank = m_NotificationsToggle[i].value ? (byte)0 : (byte)1;
			if (i == 4)
			            Shake = m_NotificationsToggle[i].value ? (byte)0 : (byte)1;
			// 寫入本地資料
			if (i != 3 && i != 4)
				Singleton<Setting>.Inst.SetNotification((ENotifications)i, m_NotificationsToggle[i].value);
		}		
		// The packet order is Shake first, then BattleRank, regardless of their toggle order.
		Packet iPacket = new Packet();		
		iPacket.Add(Shake);
		iPacket.Add(BattleRank);
		ClientSocket.Send(2, 99, iPacket, true, true);
		// 關閉視窗
		OnClick_CloseNotifications(null);
	}
	/// <summary>
	/// Converts the pending bytes back into local settings, with 0 read as on.
	/// </summary>
	public void SendSetComeBack()
	{
		Singleton<Setting>.Inst.SetNotification(ENotifications.BattleRank, BattleRank == 0);	
		Singleton<Setting>.Inst.SetNotification(ENotifications.Shake, Shake == 0);	
	}
	/// <summary>
	/// 關閉推送設定
	/// </summary>
	/// <param name="iObj">I object.</param>
	public void OnClick_CloseNotifications(GameObject iObj)
	{
		m_MainUI.SetActive(true);
		m_NotificationsObj.SetActive(false);
	}
	/// <summary>
	/// 點擊兌換授權碼
	/// </summary>
	/// <param name="iObj">I object.</param>
	public void OnClick_GiftCard(GameObject iObj)
	{
		m_MainUI.SetActive(false);
		m_GiftCardObj.SetActive(true);
		m_GiftCardInput.value = string.Empty;
	}
	/// <summary>
	/// 點擊兌換授權碼發送
	/// </summary>
	/// <param name="iObj">I object.</param>
	void OnClick_GiftCardSend(GameObject iObj)
	{
		// An empty input gets its own message. A wrong length shows another message and clears the
		// input, but a Title code below level 14 keeps the text.
		if (string.IsNullOrEmpty(m_GiftCardInput.value))
		{
			UIs.AddCenterMessage(Text.Get(2131), false);
			return;
		}

		byte tType = 0;
		if (m_GiftCardInput.value.Length == RECEIVE_LEN)
		{
			tType = (byte)EGiftCode.Title;
		}
		else if (m_GiftCardInput.value.Length == GIFTCARD_LEN)
		{
			tType = (byte)EGiftCode.RewardBox;
		}
		else
		{
			UIs.AddCenterMessage(Text.Get(5141), false);
			m_GiftCardInput.value = string.Empty;
			return;
		}
		
		if (tType == (byte)EGiftCode.Title && Singleton<Role>.Inst.roleData.level < 14)
		{
			UIs.AddCenterMessage(string.Format(Text.Get(2075)), false);
			return;
		}
		// The packet carries the type byte, then the code, already uppercased by OnGiftCard_Input.
		Packet tSend = new Packet();
		tSend.Add(tType);
		tSend.Add(m_GiftCardInput.value);
		ClientSocket.Send(2, 7, tSend, true, true);
	}
	/// <summary>
	/// 關閉兌換授權碼
	/// </summary>
	/// <param name="iObj">I object.</param>
	public void OnClick_CloseGiftCard(GameObject iObj = null)
	{
		m_MainUI.SetActive(true);
		m_GiftCardObj.SetActive(false);
	}

	void OnGiftCard_Input()
	{
		// Runs on every input change and forces the code to upper case as it is typed.
		m_GiftCardInput.value = m_GiftCardInput.value.ToUpper();
	}

	/// <summary>
	/// 點擊Email客服
	/// </summary>
	/// <param name="iObj">I object.</param>
	public void OnClick_m_Service(GameObject iObj)
	{
		// The body joins an intro text, device model, OS, login account and role name with no
		// separators between them.
		Function.SendEmail("support@mail.example", Text.Get(335), 
		                   string.Format("{0}" +
		              "{1}" +
		              "{2}" +
		              "{3}" +
		              "{4}",
		              Text.Get(336),
		              SystemInfo.deviceModel,
		              SystemInfo.operatingSystem,
		              Singleton<Role>.Inst.loginAccount,
		              Singleton<Role>.Inst.appearanceData.name));
	}
	/// <summary>
	/// 登出
	/// </summary>
	/// <param name="iObj">I object.</param>
	public void OnClick_Logout(GameObject iObj)
	{
		// Hides the main UI before asking. SendLogout restores it and closes the dialog whatever
		// the answer.
		m_MainUI.SetActive(false);
		UIs.OpenUI <UICheckBox>(Text.Get(261), Text.Get(329), Text.Get(111), Text.Get(112), string.Empty, new UICheckBox.CheckCallback(SendLogout));
	}
	/// <summary>
	/// 登出發送訊息
	/// </summary>
	void SendLogout(UICheckBox.ECheckResult result, System.Object param, bool extraCheck)
	{
		m_MainUI.SetActive(true);
		UIs.CloseUI<UICheckBox>();
		
		if (result != UICheckBox.ECheckResult.True)
			return;
		
		// On confirmation the screen is closed before the notification times and the logout
		// request.
		UIs.CloseUI<UISystem>();
		// Notification times are set before the logout request is sent. It waits for no reply: the
		// login screen that follows at once resets the connection (UILogin.UpdateChoosed).
		Notifications.SetNotificationsTime();
		ClientSocket.Send(1, 12, false, true);
		Main.DisconnectCheckCallback(UICheckBox.ECheckResult.True);
	}
	/// <summary>
	/// 關閉系統介面
	/// </summary>
	/// <param name="iObj">I object.</param>
	public void OnClick_CloseUI(GameObject iObj)
	{
		UIs.CloseUI<UISystem>();
	}
	/// <summary>
	/// 繫統說明
	/// </summary>
	/// <param name="iObj">I object.</param>
	public void OnClick_Question(GameObject iObj)
	{
		// 開啟特定說明頁置
		UIs.OpenUI<UITutorial>((byte)54);
	}

	public void OnClick_Resources(GameObject iObj)
	{
		// If everything is already downloaded, a message is shown. Otherwise every package whose
		// course flag is false is collected; if none are found, the all-downloaded flag is set and
		// the same message is shown.
		if(RMSGlobal.m_IsDownLoadAll)
		{
			UIs.AddCenterMessage(Text.Get(2072), false);
			return;
		}
		List<EBundlePackage> tPackageList = new List<EBundlePackage>();
		foreach (EBundlePackage tPackage in RMSGlobal.m_BundlePackageCourse.Keys) {
			if (!RMSGlobal.m_BundlePackageCourse[tPackage]) {
				tPackageList.Add(tPackage);
			}
		}
		if (tPackageList.Count == 0) {
			RMSGlobal.IsDownLoadAssetsBundle = true;
			UIs.AddCenterMessage(Text.Get(2072), false);				
			return;
		}
		// The missing packages travel as the dialog parameter, and Callback_DLResources casts them
		// back to an EBundlePackage array.
		UIs.OpenUI <UICheckBox>(Text.Get(544), Text.Get(543), Text.Get(111), Text.Get(112), string.Empty, new UICheckBox.CheckCallback(Callback_DLResources), tPackageList.ToArray());
	}
	public void Callback_DLResources(UICheckBox.ECheckResult iResult, System.Object iParam, bool iExtraCheck)
	{			
		UIs.CloseUI<UICheckBox>();
		switch (iResult)
		{
		case UICheckBox.ECheckResult.True:			
			// The downloader gets no completion callback here, unlike the language download.
			UIs.OpenUI<UIDLAssetsBundle>((EBundlePackage[])iParam, null, 544u, 545u);
			break;
		case UICheckBox.ECheckResult.False:
			break;
		}
	}
	
}
