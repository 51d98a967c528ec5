/*
 * Drives one row of the hero overview list: a sect header plus eight hero slots. MOverviewInfo's
 * scroll callback sets m_Sect, m_DataIndex and m_SectDataIndex and then calls Init. Init reads
 * that sect's hero ID list from the shared overview object, fills each slot's picture, shard
 * progress and name, and writes "heroID_row_position" into each slot object's name. OnClicRole
 * decodes that name when a slot is clicked and stores the choice in UIRoleMoreInfo. ChooseBox, run
 * from Update, then moves the selection marker to the slot that holds the chosen hero ID.
 */
using UnityEngine;
using System.Collections.Generic;

public class MOverviewData : MonoBehaviour
{
    #region Variable
    #region index
    /// <summary>
    /// m_DataIndex is this row's position in the whole list. m_SectDataIndex counts rows within the
    /// sect starting at 1, so Init maps slot i to list position i + (m_SectDataIndex - 1) * 8.
    /// </summary>
    public int
        m_DataIndex,
        m_SectDataIndex;
    /// <summary>
    /// Picks which of the overview's six hero ID lists Init reads; any other value makes Init
    /// return without touching the slots.
    /// </summary>
    public ESect m_Sect;
    #endregion
    #region Object
    /// <summary>
    /// Widgets cached on first use by child path: the sect name label, the two sect icons and the
    /// eight hero frames.
    /// </summary>
    UILabel _MartialName;
    UISprite[] _MartialSpr = new UISprite[2];
    UIHeroFrame[] _HeroFrame = new UIHeroFrame[8];
    #endregion
    #region Bools
    /// <summary>
    /// Set by the overview's scroll callback or copied from the shared flag; while true, the next
    /// ChooseBox refreshes the selection marker and then clears it.
    /// </summary>
    public bool m_IsChooseBox;
    #endregion
    #region String
    /// <summary>
    /// Names Init gives the eight frames, each in the form heroID_row_position that OnClicRole
    /// parses.
    /// </summary>
    string[] _HeroFrameNaim = new string[8];
    #endregion
    #region Array
    /// <summary>
    /// Holds the hero ID shown in each slot (0 for an empty slot) for the name and selection
    /// matching.
    /// </summary>
    public ushort[] m_HeroID = new ushort[8];
    #endregion
    #endregion
    #region Get and Set
    /// <summary>
    /// The getter reads the cached label without looking it up, so the setter must have run once
    /// before the getter is used.
    /// </summary>
    public string m_MartialName
    {
        get { return _MartialName.text; }
        set
        {
            if (_MartialName == null)
                _MartialName = this.GetComponent<UILabel>("Btn_TabBak/Animation/Label_1");
            _MartialName.text = value;
        }
    }
    /// <summary>
    /// Writing sets the same sprite on both ICON1 and ICON2 and resizes each to its pixel size;
    /// reading returns the first icon's sprite.
    /// </summary>
    public string m_MartialSpr
    {
        get { return _MartialSpr[0].spriteName; }
        set
        {
            for (int i = 0; i < 2; i++)
            {
                if (_MartialSpr[i] == null)
                    _MartialSpr[i] = this.GetComponent<UISprite>("Btn_TabBak/Animation/ICON" + (i + 1));
                
                _MartialSpr[i].spriteName = value;
                _MartialSpr[i].MakePixelPerfect();
            }
        }
    }
    /// <summary>
    /// Looks up all eight frames only while slot 0 is still empty, at the HeroFrameObj child that
    /// MOverviewInfo.InitSet places under Btn1 to Btn8. ChooseBox and the m_HeroFrameNaim setter
    /// use the cache directly, so this getter must run first, as it does inside Init.
    /// </summary>
    public UIHeroFrame[] m_HeroFrame
    {
        get
        {
            if (_HeroFrame[0] == null)
            {
                for (int _i = 0; _i < 8; _i++)
                    _HeroFrame[_i] = this.GetComponent<UIHeroFrame>("Btn_TabBak/Animation/Object/Btn" + (_i + 1) + "/HeroFrameObj");
            }
            return _HeroFrame;
        }
    }
    /// <summary>
    /// Renames each frame's GameObject to the matching entry; the array needs at least eight names
    /// and the frames must already be cached.
    /// </summary>
    public string[] m_HeroFrameNaim
    {
        set 
        {
            _HeroFrameNaim = value;
            for (int i = 0; i < 8; i++)
            {
                _HeroFrame[i].name = _HeroFrameNaim[i];
            }
        }
    }
    #endregion
    // Update is called once per frame
    void Update()
    {
        // Runs every frame, but ChooseBox only acts when a hero is chosen and a refresh is
        // pending.
        ChooseBox();
    }
    /// <summary>
    /// 初始化角色
    /// </summary>
    public void Init() 
    {
        #region variable
        // _i is the 1-based row within the sect; _sarr collects the slot names assigned at the
        // end.
        List<byte> _list = new List<byte>();
        int _i = m_SectDataIndex;
        string[] _sarr = new string[8];
        #endregion

        switch (m_Sect)
        {

            case ESect.ShingTianMen: _list = UIs.GetUI<UIRoleMoreInfo>().m_UIOverviewInfo.m_ShingTianMenRoleID; break;
            case ESect.FengYunGu: _list = UIs.GetUI<UIRoleMoreInfo>().m_UIOverviewInfo.m_FengYunGuRoleID; break;
            case ESect.WuJiYiGung: _list = UIs.GetUI<UIRoleMoreInfo>().m_UIOverviewInfo.m_WuJiYiGungRoleID; break;
            case ESect.DuLungJiau: _list = UIs.GetUI<UIRoleMoreInfo>().m_UIOverviewInfo.m_DuLungJiauRoleID; break;
            case ESect.ShiuanJianMen: _list = UIs.GetUI<UIRoleMoreInfo>().m_UIOverviewInfo.m_ShiuanJianMenRoleID; break;
            case ESect.Other: _list = UIs.GetUI<UIRoleMoreInfo>().m_UIOverviewInfo.m_OtherRoleID; break;
            default: return;
        }
        D.Log("------------" + m_Sect + "------------");
        // For example, the second row of a sect with ten heroes maps slots 0 and 1 to positions 8
        // and 9 and leaves slots 2 to 7 empty.
        for (int i = 0; i < 8; i++)
        {
            // Hides both effect children left from an earlier fill, so a reused row shows only the
            // effects that ParticleShow turns back on below.
            for (int _in = 1; _in < 3; _in++)
            {
                Transform _t = m_HeroFrame[i].FindChild("Effects_" + _in);
                if (_t != null)
                    _t.SetActive(false);
            }
            // Past the end of the sect list: the slot gets a blank picture, hero 0 and a cleared
            // count and bar, and no click handler is set in this branch.
            if (i + (_i - 1) * 8 >= _list.Count)
            {
                this.m_HeroFrame[i].GetComponent<UIHeroFrame>().SetRelationHeroPic(0, true, false);
                // The name still carries the row and the position, e.g. "0_5_11" for slot 3 of the
                // sect's second row when m_DataIndex is 5.
                _sarr[i] = "0" + "_" + m_DataIndex + "_" + (i + (_i - 1) * 8);
                this.m_HeroID[i] = 0;
                this.m_HeroFrame[i].transform.parent.GetComponent<UILabel>("Label").text = string.Empty;
                this.m_HeroFrame[i].transform.parent.GetComponent<UISlider>("ProgressBar/Progress_Bar").value = 0;
            }
            else 
                if (i + (_i - 1) * 8 < _list.Count && !Singleton<Data>.Inst.m_HeroData[_list[i + (_i - 1) * 8]].IsOpen)
                {
                    this.m_HeroFrame[i].GetComponent<UIHeroFrame>().SetRelationHeroPic(_list[i + (_i - 1) * 8], true, false);
                    _sarr[i] = _list[i + (_i - 1) * 8] + "_" + m_DataIndex + "_" + (i + (_i - 1) * 8);
                    this.m_HeroID[i] = _list[i + (_i - 1) * 8];
                    this.m_HeroFrame[i].transform.parent.GetComponent<UILabel>("Label").text = string.Empty;
                    this.m_HeroFrame[i].transform.parent.GetComponent<UISlider>("ProgressBar/Progress_Bar").value = 0;
                    UIEventListener.Get(this.m_HeroFrame[i].gameObject).onClick = OnClicRole;
                }
                else
                {
                    // Open hero: its sticker and effect depend on whether the player owns it,
                    // judged by a nonzero warrior index.
                    this.m_HeroFrame[i].GetComponent<UIHeroFrame>().SetRelationHeroPic(_list[i + (_i - 1) * 8], true, false);
                    _sarr[i] = _list[i + (_i - 1) * 8] + "_" + m_DataIndex + "_" + (i + (_i - 1) * 8);

                    this.m_HeroID[i] = _list[i + (_i - 1) * 8];
                    // Owned: enough shards together with a star other than 6 marks the hero as
                    // able to gain a star and shows effect child 2; otherwise the sticker is
                    // cleared.
                    if (Singleton<Warrior>.Inst.GetWarriorIndex(m_HeroID[i]) != 0)
                    {
                        WarriorSaveData _war = Singleton<Warrior>.Inst.GetWarrior(Singleton<Warrior>.Inst.GetWarriorIndex(m_HeroID[i]));
                        if (Function.Query_ShardNum(m_HeroID[i]) >= Function.Query_NeedShardNum(m_HeroID[i]) && _war.star != 6)
                        {
                            m_HeroFrame[i].GetComponent<UIHeroFrame>().SetStickersIcon((int)UIHeroFrame.StickersQualityIcon.CanUpgradeStar);
                            ParticleShow(m_HeroFrame[i].transform, 2);
                        }
                        else
                        {
                            m_HeroFrame[i].GetComponent<UIHeroFrame>().SetStickersIcon(0);
                        }
                    }
                    else
                        if (Function.Query_ShardNum(m_HeroID[i]) >= Function.Query_NeedShardNum(m_HeroID[i]))
                        {
                            m_HeroFrame[i].GetComponent<UIHeroFrame>().SetStickersIcon((int)UIHeroFrame.StickersQualityIcon.CanInvited);
                            ParticleShow(m_HeroFrame[i].transform, 1);
                        }
                        else
                        {
                            m_HeroFrame[i].GetComponent<UIHeroFrame>().SetStickersIcon(0);
                        }

                    // Shows shards as count/needed and fills the bar with their ratio, e.g. 15 of
                    // 30 shows "15/30" and a half bar; the float cast keeps the division from
                    // truncating to 0.
                    int _cnt = Function.Query_ShardNum(m_HeroID[i]);
                    int _cntMax = Function.Query_NeedShardNum(m_HeroID[i]);
                    m_HeroFrame[i].transform.parent.GetComponent<UILabel>("Label").text = _cnt + "/" + _cntMax;
                    m_HeroFrame[i].transform.parent.GetComponent<UISlider>("ProgressBar/Progress_Bar").value = _cnt / (float)_cntMax;
                    UIEventListener.Get(this.m_HeroFrame[i].gameObject).onClick = OnClicRole;
                }

            #region 設定角色資料
            // An empty slot (hero 0, which has no row) and heroes that are not open show "???".
            if (Singleton<Warrior>.Inst.warriors.ContainsKey(m_HeroID[i]))
            {
                // Owned heroes, those with an entry in warriors, show the level object with their
                // saved level.
                m_HeroFrame[i].transform.parent.GetComponent<UILabel>("Label_Name").text = Singleton<Data>.Inst.m_HeroData[(byte)m_HeroID[i]].IsOpen ? Function.GetHeroName(m_HeroID[i], true, true) + "[-]" : "???";
                m_HeroFrame[i].GetComponent<UIHeroFrame>().m_LVObj.SetActive(true);
                UILabel _l = m_HeroFrame[i].GetComponent<UIHeroFrame>().m_LVLabel;
                WarriorSaveData _w = Singleton<Warrior>.Inst.warriors[m_HeroID[i]];
                _l.text = _w.level.ToString();
            }
            else
            {
                // The zero test comes first, so an empty slot never looks up hero data; the level
                // badge is hidden and cleared.
                m_HeroFrame[i].transform.parent.GetComponent<UILabel>("Label_Name").text = m_HeroID[i] == 0 ? "???" : Singleton<Data>.Inst.m_HeroData[(byte)m_HeroID[i]].IsOpen ? Function.GetHeroName(m_HeroID[i], true, false) + "[-]" : "???";
                m_HeroFrame[i].GetComponent<UIHeroFrame>().m_LVObj.SetActive(false);
                m_HeroFrame[i].GetComponent<UIHeroFrame>().m_LVLabel.text = string.Empty;
            }
            #endregion

        }
        // Assigning through the property renames the eight frames, and OnClicRole later parses
        // those names.
        m_HeroFrameNaim = _sarr;
    }
    /// <summary>
    /// Click handler for a slot. The clicked object's name, e.g. "12_5_11", gives hero 12, row 5
    /// and list position 11.
    /// </summary>
    void OnClicRole(GameObject _iObg) 
    {
        D.Log("--------------選取: " + _iObg.name + "-------------");
        int _ix = 0;
        int _cx = 0;
        string _s = string.Empty;

        // _ix is the index of the first underscore; _s keeps the text after it, "5_11" in the
        // example.
        _ix = _iObg.name.IndexOf("_");
        _s = _iObg.name.Remove(0, _ix + 1);

        // A hero that is not open only shows a message and leaves the current choice unchanged.
        if (!Singleton<Data>.Inst.m_HeroData[byte.Parse(_iObg.name.Substring(0, _ix))].IsOpen) 
        {
            UIs.AddCenterMessage(Text.Get(2322), false);
            return;
        }
        // _cx keeps the previous choice, so the model is reloaded only when the hero or its star
        // changes.
        _cx = UIs.GetUI<UIRoleMoreInfo>().m_RoleID;
        UIs.GetUI<UIRoleMoreInfo>().m_RoleID = int.Parse(_iObg.name.Substring(0, _ix));
        // Raising the shared flag makes every row's ChooseBox update its selection marker.
        UIs.GetUI<UIRoleMoreInfo>().m_UIOverviewInfo.m_IsChooseBox = true;
        _ix = _s.IndexOf("_");
        UIs.GetUI<UIRoleMoreInfo>().m_DataInx = int.Parse(_s.Substring(0, _ix));
        _s = _s.Remove(0, _ix + 1);
        // This value is the position in the whole sect list; its remainder by eight is this row's
        // slot.
        UIs.GetUI<UIRoleMoreInfo>().m_RoleDataInx = int.Parse(_s.Substring(0, _s.Length));
        // New hero: stops the current dialog sound, sets the title and loads the model at the
        // owned star, or at star 1 when not owned.
        if (UIs.GetUI<UIRoleMoreInfo>().m_RoleID != _cx)
        {
            Audio.StopDialogSound();

            UIs.GetUI<UIRoleMoreInfo>().SetTopLabelData(ERoleMoreInfo.UIOverviewInfo, Text.Get(20430), UIs.GetUI<UIRoleMoreInfo>().m_RoleID);
            if (Singleton<Warrior>.Inst.GetWarriorIndex((ushort)UIs.GetUI<UIRoleMoreInfo>().m_RoleID) != 0)
                UIs.GetUI<UIRoleMoreInfo>().m_RoleStar = Singleton<Warrior>.Inst.GetWarrior(Singleton<Warrior>.Inst.GetWarriorIndex((ushort)UIs.GetUI<UIRoleMoreInfo>().m_RoleID)).star;
            else
                UIs.GetUI<UIRoleMoreInfo>().m_RoleStar = 1;
            UIs.GetUI<UIRoleMoreInfo>().Load3DModel(UIs.GetUI<UIRoleMoreInfo>().m_RoleStar);
        }
        else
        {
            // Same hero: reloads only if the saved star no longer matches the one last loaded.
            if (UIs.GetUI<UIRoleMoreInfo>().m_RoleStar != Singleton<Warrior>.Inst.GetWarrior(Singleton<Warrior>.Inst.GetWarriorIndex((ushort)UIs.GetUI<UIRoleMoreInfo>().m_RoleID)).star)
            {
                // The star changed since the hero was chosen; an unowned hero stays at star 1.
                if (Singleton<Warrior>.Inst.GetWarriorIndex((ushort)UIs.GetUI<UIRoleMoreInfo>().m_RoleID) != 0)
                    UIs.GetUI<UIRoleMoreInfo>().m_RoleStar = Singleton<Warrior>.Inst.GetWarrior(Singleton<Warrior>.Inst.GetWarriorIndex((ushort)UIs.GetUI<UIRoleMoreInfo>().m_RoleID)).star;
                UIs.GetUI<UIRoleMoreInfo>().Load3DModel(UIs.GetUI<UIRoleMoreInfo>().m_RoleStar);
            }
        }
        // The slot is position % 8, so 11 gives slot 3. A visible sticker means Init marked the
        // hero as upgradable or invitable: owned heroes hide the overview button, while unowned
        // ones get an invite confirmation box and the detail view stays closed.
        if (m_HeroFrame[UIs.GetUI<UIRoleMoreInfo>().m_RoleDataInx % 8].GetComponent<UIHeroFrame>().m_SprStickers.gameObject.activeSelf)
        {
            if (Singleton<Warrior>.Inst.GetWarriorIndex((ushort)UIs.GetUI<UIRoleMoreInfo>().m_RoleID) != 0) //已非隱藏角色
            {
                UIs.GetUI<UIRoleMoreInfo>().m_UIOverviewInfo.m_Btn.SetActive(false);
            }
            else
            {
                UIs.OpenUI<UICheckBox>(Text.Get(334), string.Format(Text.Get(5134), Function.GetHeroName((ushort)UIs.GetUI<UIRoleMoreInfo>().m_RoleID, true, true) + "[-]"), Text.Get(111), Text.Get(112), string.Empty,
                new UICheckBox.CheckCallback(Singleton<Warrior>.Inst.InviteWarriorCheckCallback), ((ushort)UIs.GetUI<UIRoleMoreInfo>().m_RoleID));
                return;
            }
        }
        // In every other case the detail view opens for the chosen hero.
        UIs.GetUI<UIRoleMoreInfo>().m_UIMoreInfo.OnUIMoreInfo();
    }

    /// <summary>
    /// 選取框確認
    /// </summary>
    public void ChooseBox() 
    { 
        // The shared flag is read here but not cleared, so while it stays set each row rechecks
        // every frame.
        if (UIs.GetUI<UIRoleMoreInfo>().m_UIOverviewInfo.m_IsChooseBox) 
        {
            m_IsChooseBox = true;
        }

        // There is nothing to mark when no hero is chosen (ID 0) or no refresh is pending.
        if (UIs.GetUI<UIRoleMoreInfo>().m_RoleID == 0 || !m_IsChooseBox)
            return;

        // Turns on the marker in the slot that holds the chosen ID, first turning off the frame
        // the overview last recorded, even if it is in another row. Markers on all other slots go
        // off, and the overview's m_HeroFrame then points at the new frame.
        for (int i = 0; i < 8; i++)
        {
            if (UIs.GetUI<UIRoleMoreInfo>().m_RoleID == m_HeroID[i] && !_HeroFrame[i].GetComponent<UIHeroFrame>().m_SelectObj.activeSelf)
            {
                if (UIs.GetUI<UIRoleMoreInfo>().m_UIOverviewInfo.m_HeroFrame != null)
                    UIs.GetUI<UIRoleMoreInfo>().m_UIOverviewInfo.m_HeroFrame.m_SelectObj.SetActive(false);
                _HeroFrame[i].GetComponent<UIHeroFrame>().m_SelectObj.SetActive(true);
                UIs.GetUI<UIRoleMoreInfo>().m_UIOverviewInfo.m_HeroFrame = _HeroFrame[i].GetComponent<UIHeroFrame>();
            }
            else if (UIs.GetUI<UIRoleMoreInfo>().m_RoleID != m_HeroID[i] && _HeroFrame[i].GetComponent<UIHeroFrame>().m_SelectObj.activeSelf)
                _HeroFrame[i].GetComponent<UIHeroFrame>().m_SelectObj.SetActive(false);
        }
        // Clears only this row's flag.
        m_IsChooseBox = false;
    }
    /// <summary>
    /// Shows effect child Effects_&lt;iIndex&gt; on a frame. If it exists it is reactivated;
    /// otherwise it is created at the frame's origin with unit scale, playing one effect for index
    /// 1 and another for any other index.
    /// </summary>
    public void ParticleShow(Transform iTraf,byte iIndex) 
    {
        Transform _t = iTraf.FindChild("Effects_" + iIndex);
        if (_t == null)
        {
            GameObject _o = new GameObject();
            _o.transform.parent = iTraf;
            _o.transform.localPosition = Vector3.zero;
            _o.transform.eulerAngles = new Vector3(0, 0, 0);
            _o.transform.localScale = Vector3.one;
            _o.name = "Effects_" + iIndex;
            if (iIndex == 1)
                Effect.Play(5045, _o.transform, Vector3.zero, Vector3.zero, 1, 16);
            else
                Effect.Play(5046, _o.transform, Vector3.zero, Vector3.zero, 1, 16);
        }
        else
            _t.SetActive(true);
    }

}
