/*
 * Shows a reward popup in one of several modes: viewing rewards, receiving them, several reward
 * pages, choosing a restore item to use, or plain text lines. OnOpenUI reads a positional
 * parameter array, picks the mode, merges and converts the payload into RewardData arrays, and
 * sets up one stage page per array. The pages are then played in order through
 * ShowObtainDynamically, which slides the grid and reveals the closing buttons after the last
 * page. Each close path calls the stored callback if one was given, runs ResetObtainUI and closes
 * the UI. Show_NoEnergy and Show_NoPhysical open this popup in item-use mode, or run a fallback
 * action when the player has none of the restore items.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class UIObtain : UIController
{
    #region 이늄 델리게이트 구조체
    /// <summary>
    /// Called with the object array passed to OnOpenUI in slot 7 when the popup is closed through
    /// confirm, cancel or the any-place area in GetReward mode.
    /// </summary>
    public delegate void CloseButtonCallback(object[] iParam);

    // 보상 분류 (범위)
    public enum EIntent
    { ViewReward, GetReward, MultiReward, UseItem, TextReward, Error }

    // 종류의 최대값, 즉 스태미너와 에너지 모두 최대일 때 무엇을 제한으로 판단할 것인지 구별
    public enum ELimitKind
    { None, StaminaLimit, EnergyLimit }

    // 보너스 표시
    public enum EBonusKind
    { None, Guild, MouthCard, Both }

    // 제목의 색
    public enum ETitleColor
    { UtilRed_Default, UtilYello }

    /// <summary>
    /// Dictionary key used by F5_RewardData and F5_RewardDataList, so rewards that share a kind and
    /// a first parameter are merged into one entry.
    /// </summary>
    public struct RewardKey
    {
        public EReward Kind;
        public uint ID;
    }
    #endregion

    /// <summary>
    /// Chosen in OnOpenUI from paramList[1], or set to TextReward for string input; the click
    /// handlers and ShowObtainDynamically branch on it.
    /// </summary>
    public EIntent m_Intent;
    /// <summary>
    /// Read only in item-use mode, to refuse a restore item once stamina or energy has reached 999.
    /// </summary>
    public ELimitKind m_LimitKind;
    public EBonusKind m_BonusKind;

    // ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ----
    #region 프리팹에서 지정되는 곳
    // ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ----
    // 다수 스테이지 컨트롤러
    public GameObject m_GameObject_StageBase;
    /// <summary>
    /// Scroll view local position saved at the end of OnOpenUI; ResetObtainUI puts the scroll view
    /// back there.
    /// </summary>
    public Vector3 m_Reposition_StageScrollView;
    public UIPanel m_Panel_StageScrollView;
    public UIScrollView m_StageScrollView;
    public UIGrid m_Grid_StageController;
    public UICenterOnChild m_CenterOnChild_StageCenter;
    /// <summary>
    /// Number of stage pages in use for the current opening; the stage lists can be longer because
    /// pages from earlier openings are kept and reused.
    /// </summary>
    public int m_RequireStageCount;
    /// <summary>
    /// 1-based index of the page now centered, so 1 is the first page and m_RequireStageCount is
    /// the last.
    /// </summary>
    public int m_StageYouLookingAt;

    // ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ----
    // 버튼
    public UIItemFrame m_SelectItem;
    public BoxCollider m_Button_LeftArrow;
    public BoxCollider m_Button_RightArrow;
    public BoxCollider m_Collider_Mask;
    public Transform m_Button_Confirm;
    public Transform m_Button_Cancel;

    public UILabel m_Label_Confirm;
    public UILabel m_Label_Cancel;
    public Transform m_Transform_AnyPlace;

    // ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ----
    // 몇몇 이미지
    public UILabel m_Title_1;
    public UILabel m_Title_2;

    public UISprite m_Sprite_Emblem;
    public UISprite m_Sprite_EdgeOn;
    public UISprite m_Sprite_EdgeDown;
    #endregion

    // ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ----
    #region 내부에서 사용되는 변수
    // ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ----

    private object[] m_CallBackParam;
    /// <summary>
    /// Taken from paramList[6] and invoked with m_CallBackParam before the popup closes; null means
    /// nothing extra runs.
    /// </summary>
    private CloseButtonCallback m_CallBack;

    // 오브젝트들을 담아둔 리스트
    public List<GameObject> m_GameObject_StageList = new List<GameObject>();
    /// <summary>
    /// Component list that runs parallel to m_GameObject_StageList, so index i of both refers to
    /// the same stage page.
    /// </summary>
    public List<UIOneSingleObtain> m_OneSingleObtain_DataList = new List<UIOneSingleObtain>();

    // 연출 코루틴
    public IEnumerator m_Coroutine_Controller;
    /// <summary>
    /// Set by ShowObtainDynamically while the grid slides to the next page; ResetObtainUI disables
    /// it so a half-finished slide stops.
    /// </summary>
    public TweenPosition m_TweenPosition_Controller;

    #endregion

    #region 문자로 표기되는 보상창
    [SerializeField]
    private GameObject m_RewarText_Obj;
    [SerializeField]
    private UIGrid m_RewarText_Grid;
    [SerializeField]
    private UILabel[] m_RewarText_Label;

    /// <summary>
    /// 해당 배열 크기만큼 텍스트가 들어갑니다.
    /// </summary>
    private void SetRewardText(string[] iStr)
    {
        // Text mode hides every control of the reward-page layout, leaving only the text grid and
        // the any-place close area.
        m_Button_Confirm.gameObject.SetActive(false);
        m_Button_Cancel.gameObject.SetActive(false);

        m_Button_LeftArrow.gameObject.SetActive(false);
        m_Button_RightArrow.gameObject.SetActive(false);
        m_GameObject_StageBase.SetActive(false);

        // 크기 때문에 자동 그리드
        if (iStr.Length > m_RewarText_Label.Length)
        {
            // Number of labels still missing; for example 5 strings and 3 labels give 2 clones of
            // the first label.
            byte _NeedAmount = (byte)(iStr.Length - m_RewarText_Label.Length);
            UILabel _TempLabel = m_RewarText_Label[0];
            for (byte i = 0; i < _NeedAmount; i++)
            {
                // 올바른 복사 방법 + 오브젝트 초기 크기 이상하게 변경
                GameObject _NewLabel = (GameObject)Instantiate(_TempLabel.gameObject, _TempLabel.transform.position, _TempLabel.transform.rotation);
                // Cloned labels go under the same parent as the template label, which is the grid,
                // so the grid lays them out once it is enabled below.
                _NewLabel.transform.parent = _TempLabel.transform.parent;
                _NewLabel.transform.localPosition = _TempLabel.transform.localPosition;
                _NewLabel.transform.localScale = _TempLabel.transform.localScale;
            }
            m_RewarText_Grid.enabled = true;
        }

        // The label array is rebuilt from the grid's children, so labels cloned here or on an
        // earlier opening are all picked up.
        byte _ChildCount = (byte)m_RewarText_Grid.gameObject.transform.childCount;
        if (m_RewarText_Label.Length != _ChildCount)
        {
            m_RewarText_Label = new UILabel[_ChildCount];
        }

        // 있을 받아온 크기 만큼 내용을 넣고, 그렇지 않으면 지운다.
        for (byte i = 0; i < _ChildCount; i++)
        {

            m_RewarText_Label[i] = m_RewarText_Grid.GetChild(i).GetComponent<UILabel>();
            // Labels beyond the number of strings are hidden rather than removed, so they can be
            // reused by a later, longer text list.
            if (i < iStr.Length)
            {
                m_RewarText_Label[i].text = iStr[i];
                m_RewarText_Label[i].SetActive(true);
            }
            else
            {
                m_RewarText_Label[i].SetActive(false);
            }
        }

        m_Transform_AnyPlace.gameObject.SetActive(true);
        m_RewarText_Obj.SetActive(true);
        // The input mask is turned off here because text mode plays no page presentation that
        // would turn it off later.
        m_Collider_Mask.gameObject.SetActive(false);
    }
    #endregion

    // ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ----
    #region UIController
    // ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ----

    protected override void OnOpenUI(bool callByPrevius, object[] paramList)
    {
        base.OnOpenUI(callByPrevius, paramList);
        // Moves the popup to z = -300 in its parent's local space.
        gameObject.transform.localPosition = new Vector3(0, 0, -300);

        RewardData[] _Reward = null;
        List<RewardData[]> _RewardList = new List<RewardData[]>();
        ItemData[] _UsableItemList = null;
        ushort[] _UsableItemIDList = null;

        m_RewarText_Obj.SetActive(false);
        // paramList layout: [0] payload, [1] EIntent, [2] ELimitKind, [3] EBonusKind, [4] title
        // override, [5] page text as a string or a List<string>, [6] close callback, [7] callback
        // parameter array.
        if (paramList.Length >= 1)
        {
            if (paramList[0] is RewardData[])
            {
                _Reward = (RewardData[])paramList[0];
            }
            else if (paramList[0] is List<RewardData[]>)
            {
                _RewardList = (List<RewardData[]>)paramList[0];
            }
            else if (paramList[0] is ItemData[])
            {
                _UsableItemList = (ItemData[])paramList[0];
            }
            else if (paramList[0] is ushort[])
            {
                _UsableItemIDList = (ushort[])paramList[0];
            }
            else if (paramList is string[])
            {
                m_Intent = EIntent.TextReward;
                SetRewardText((string[])paramList);
                return;
            }
            else
            { return; }
        }

        if (_Reward == null &&
            _RewardList == null &&
            _UsableItemList == null &&
            _UsableItemIDList == null)
        { return; }

        // A missing or null intent becomes Error, and the Error case of the switch below returns
        // without building any page.
        m_Intent = paramList.Length >= 2 ? paramList[1] == null ? EIntent.Error : (EIntent)paramList[1] : EIntent.Error;
        m_LimitKind = paramList.Length >= 3 ? paramList[2] == null ? ELimitKind.None : (ELimitKind)paramList[2] : ELimitKind.None;
        m_BonusKind = paramList.Length >= 4 ? paramList[3] == null ? EBonusKind.None : (EBonusKind)paramList[3] : EBonusKind.None;

        #region 보상 종류에 따라, 해당 타이틀의 문구와 색상을 결정 짓고 해당 버튼 문구임
        switch (m_Intent)
        {
            case EIntent.ViewReward: // 보상 뷰 모드
                {
                    // View mode needs a single RewardData array; duplicates are merged and it
                    // becomes the only page.
                    if (_Reward == null)
                    { return; }

                    _Reward = F5_RewardData(_Reward);
                    _RewardList.Add(_Reward);

                    // A non-empty string in slot 4 replaces the default title; an empty string or
                    // a missing slot falls back to the text table entry.
                    m_Title_1.text = (paramList.Length >= 5 && (string)paramList[4] != string.Empty) ? (string)paramList[4] : Text.Get(2143);
                    m_Title_2.text = (paramList.Length >= 5 && (string)paramList[4] != string.Empty) ? (string)paramList[4] : Text.Get(2143);

                    m_Title_1.color = ColorUtil.Yellow;
                    m_Title_2.color = ColorUtil.Yellow;

                    m_Label_Confirm.text = Text.Get(2041);
                    // An empty cancel label hides the cancel button in the visibility check after
                    // the switch.
                    m_Label_Cancel.text = string.Empty;
                }
                break;
            case EIntent.GetReward: // 보상 획득 모드
                {
                    if (_Reward == null)
                    { return; }

                    _Reward = F5_RewardData(_Reward);
                    _RewardList.Add(_Reward);

                    m_Title_1.text = (paramList.Length >= 5 && (string)paramList[4] != string.Empty) ? (string)paramList[4] : Text.Get(2043);
                    m_Title_2.text = (paramList.Length >= 5 && (string)paramList[4] != string.Empty) ? (string)paramList[4] : Text.Get(2043);

                    m_Title_1.color = ColorUtil.Red;
                    m_Title_2.color = ColorUtil.Red;

                    m_Label_Confirm.text = Text.Get(2041);
                    m_Label_Cancel.text = string.Empty;
                }
                break;
            case EIntent.MultiReward:   // 다수 보상 모드
                {
                    // Multi mode keeps one page per inner array and merges duplicates only inside
                    // each array.
                    if (_RewardList == null)
                    { return; }

                    _RewardList = F5_RewardDataList(_RewardList);

                    m_Title_1.text = (paramList.Length >= 5 && (string)paramList[4] != string.Empty) ? (string)paramList[4] : Text.Get(2209);
                    m_Title_2.text = (paramList.Length >= 5 && (string)paramList[4] != string.Empty) ? (string)paramList[4] : Text.Get(2209);

                    m_Title_1.color = ColorUtil.Red;
                    m_Title_2.color = ColorUtil.Red;

                    m_Label_Confirm.text = Text.Get(2041);
                    m_Label_Cancel.text = string.Empty;
                }
                break;
            case EIntent.UseItem:       // 아이템 획득+사용 모드
                {
                    if (_UsableItemList == null && _UsableItemIDList == null)
                    { return; }

                    // An ID array takes priority over an ItemData array; both become Item rewards
                    // whose amount is the current bag count.
                    _Reward = _UsableItemIDList == null ? ItemDataToRewardData(_UsableItemList) : ItemIDToRewardData(_UsableItemIDList);
                    _RewardList.Add(_Reward);

                    m_Title_1.text = (paramList.Length >= 5 && (string)paramList[4] != string.Empty) ? (string)paramList[4] : Text.Get(201);
                    m_Title_2.text = (paramList.Length >= 5 && (string)paramList[4] != string.Empty) ? (string)paramList[4] : Text.Get(201);

                    m_Title_1.color = ColorUtil.Yellow;
                    m_Title_2.color = ColorUtil.Yellow;

                    m_Label_Confirm.text = Text.Get(201);
                    // Item-use mode is the only mode given a cancel label, so it is the only one
                    // that can show two buttons.
                    m_Label_Cancel.text = Text.Get(112);
                }
                break;
            case EIntent.Error: return;
        }

        m_Button_Confirm.gameObject.SetActive(m_Label_Confirm.text != string.Empty);
        m_Button_Cancel.gameObject.SetActive(m_Label_Cancel.text != string.Empty);

        List<string> _TextList = new List<string>();
        // Slot 5 gives each page its subtitle: a single string applies to the first page only, and
        // a list applies by page index. Pages without an entry get an empty string.
        if (paramList.Length >= 6)
        {
            if (paramList[5] is string)
            { _TextList.Add((string)paramList[5]); }
            else if (paramList[5] is List<string>)
            { _TextList = (List<string>)paramList[5]; }
        }

        m_CallBack = paramList.Length >= 7 ? (CloseButtonCallback)paramList[6] : null;
        m_CallBackParam = paramList.Length >= 8 ? (object[])paramList[7] : null;
        #endregion

        SetObtainUIStyle(m_Intent);

        // 연출에 사용될 오브젝트 생성
        int _BeforeAmount = m_GameObject_StageList.Count;
        // One page for each reward array; for example a three-array multi reward needs three
        // pages.
        m_RequireStageCount = _RewardList.Count;

        m_Button_LeftArrow.gameObject.SetActive(false);
        // The left arrow starts hidden because the first page is shown first; the right arrow
        // appears only when there is more than one page.
        m_Button_RightArrow.gameObject.SetActive(m_RequireStageCount > 1);

        // Only pages that do not yet exist are created; with 2 pages from an earlier opening and 3
        // needed, one clone is added at index 2.
        for (int i = _BeforeAmount; i < m_RequireStageCount; i++)
        {
            // 시간 지연을 위해 복사해 놓음
            m_GameObject_StageList.Add(ReturnCloneObject(m_Grid_StageController.transform, m_GameObject_StageBase));
            // Pages sit one panel width apart; with a width of 800 the page at index 2 is placed
            // at x = 1600.
            m_GameObject_StageList[i].transform.localPosition = new Vector3(m_Panel_StageScrollView.width * i, 0, 0);
            m_OneSingleObtain_DataList.Add(m_GameObject_StageList[i].GetComponent<UIOneSingleObtain>());
            m_OneSingleObtain_DataList[i].m_Index = i;
        }

        // The template page is hidden so only the clones show; buttons and the any-place area stay
        // hidden until ShowObtainDynamically reaches the last page.
        m_GameObject_StageBase.SetActive(false);
        m_Button_Confirm.gameObject.SetActive(false);
        m_Button_Cancel.gameObject.SetActive(false);
        m_Transform_AnyPlace.gameObject.SetActive(false);

        // Every page in use is activated and filled; pages beyond m_RequireStageCount stay
        // inactive after the previous reset.
        for (int i = 0; i < m_RequireStageCount; i++)
        {
            m_GameObject_StageList[i].SetActive(true);
            string _NowText = i >= _TextList.Count ? string.Empty : _TextList[i];
            m_OneSingleObtain_DataList[i].Init(_RewardList[i], _NowText);
        }

        m_Reposition_StageScrollView = m_StageScrollView.transform.localPosition;
        // Keeps m_StageYouLookingAt and the arrows in step whenever the scroll view centers on a
        // page, whether by dragging or by the arrows.
        m_CenterOnChild_StageCenter.onCenter += OnCenteringStart;
    }

    protected override bool OnCloseUI(object[] paramList)
    {
        // Before closing, notifies RookieGuideMgr that this UI is closing, using the UI check kind
        // and the values 7 and 1.
        Singleton<RookieGuideMgr>.Inst.SearchTriggerLesson(ERGCheckKind.RGC_UI, 7, 1);
        return base.OnCloseUI(paramList);
    }
    #endregion

    #region OnClick
    // ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ----
    // OnClick
    // ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ----

    /// <summary>
    /// 보상창에서 아무곳이나 누를경우 발생
    /// </summary>
    public void OnClickAnyPlace()
    {
        // Only GetReward and TextReward react to a tap anywhere; the other modes close only
        // through their buttons.
        switch (m_Intent)
        {
            case EIntent.GetReward: // 보상을 실제로 확인하고 받음

                if (m_CallBack != null)
                { m_CallBack(m_CallBackParam); }

                ResetObtainUI();
                UIs.CloseUI<UIObtain>();

                break;
            case EIntent.TextReward: // 문자로 출력되는 보상
                ResetObtainUI();
                UIs.CloseUI<UIObtain>();
                break;
        }
    }

    /// <summary>
    /// 확인 버튼용
    /// </summary>
    public void OnClickConfirmButton()
    {
        // View, get and multi modes simply close; item-use mode stays open and tries to use the
        // selected item.
        switch (m_Intent)
        {
            case EIntent.ViewReward:    // 보상을 확인만 함
            case EIntent.GetReward:		// 보상을 실제로 확인하고 받음
            case EIntent.MultiReward:
                
                if (m_CallBack != null)
                { m_CallBack(m_CallBackParam); }

                ResetObtainUI();
                UIs.CloseUI<UIObtain>();

                break;
            case EIntent.UseItem:       // 아이템(SuppleID)를 보상으로 얻고, 해당 아이템(SuppleID)을 사용함
                {
                    // Checks run in order: no selection, a selected frame whose mask shows it is
                    // locked, then the stamina or energy cap of 999 for the limit kind given at
                    // open. Only when all pass is the item used.
                    if (m_SelectItem == null)
                    { UIs.AddCenterMessage(Text.Get(308), false); }
                    else if (m_SelectItem.m_MaskObj.activeSelf)
                    { UIs.AddCenterMessage(Text.Get(310), false); } // 사용가능 레벨이 안됨
                    else if (m_LimitKind == ELimitKind.StaminaLimit && Singleton<Role>.Inst.roleData.physical >= 999)
                    { UIs.AddCenterMessage(Text.Get(2150), false); }
                    else if (m_LimitKind == ELimitKind.EnergyLimit && Singleton<Role>.Inst.roleData.energy >= 999)
                    { UIs.AddCenterMessage(Text.Get(309), false); }
                    else
                    { UseSelectItem(m_SelectItem); }
                }
                break;
        }
    }

    /// <summary>
    /// 취소 버튼용
    /// </summary>
    public void OnClickCancelButton()
    {
        // Cancel always runs the callback too, which in item-use mode shows again the object
        // hidden by Excute_ShowNoResource.
        if (m_CallBack != null)
        { m_CallBack(m_CallBackParam); }

        ResetObtainUI();
        UIs.CloseUI<UIObtain>();
    }

    /// <summary>
    /// 다수 보상 뷰어 (화살표)
    /// </summary>
    /// <param name="iObj">팁을 발생시킨 게임 오브젝트</param>
    public void OnClickArrow(GameObject iObj)
    {
        StartCoroutine(ArrowTriggerTween(iObj));
    }

    private IEnumerator ArrowTriggerTween(GameObject iObj)
    {
        // The mask and the disabled arrows block further input while the scroll view moves to the
        // next page.
        m_Collider_Mask.gameObject.SetActive(true);

        m_Button_LeftArrow.enabled = false;
        m_Button_RightArrow.enabled = false;

        // Any object other than the left arrow counts as a move to the right.
        int _TweenDirect = iObj == m_Button_LeftArrow.gameObject ? -1 : 1;

        int _NextStageYouLookingAt = m_StageYouLookingAt + _TweenDirect;

        // m_StageYouLookingAt is 1-based, so the target page is list index next − 1; at 2 of 3, a
        // right tap centers list[2], while a target of 0 or beyond the count is ignored.
        if (_NextStageYouLookingAt > 0 && _NextStageYouLookingAt <= m_RequireStageCount)
        {
            m_CenterOnChild_StageCenter.CenterOn(m_GameObject_StageList[_NextStageYouLookingAt - 1].transform);
        }
        // A fixed 0.25 second wait before input is allowed again; the arrows' visibility is then
        // set by OnCenteringStart when centering reports the new page.
        yield return new WaitForSeconds(0.25f);

        m_Collider_Mask.gameObject.SetActive(false);

        m_Button_LeftArrow.enabled = true;
        m_Button_RightArrow.enabled = true;
    }

    #endregion

    // ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ----
    #region Function
    // ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ----

    /// <summary>
    /// 왼쪽 버튼 경유 셔틀의 도착지가 바뀌면 실제로 도착한 장소를 표시함
    /// </summary>
    /// <param name="iNextObj"></param>
    private void OnCenteringStart(GameObject iNextObj)
    {
        // Turns the centered page object back into a 1-based position by searching the pages in
        // use.
        for (int i = 0; i < m_RequireStageCount; i++)
        {
            if (iNextObj == m_GameObject_StageList[i])
            {
                m_StageYouLookingAt = i + 1;
            }
        }

        // The left arrow hides on the first page and the right arrow on the last; with one page,
        // both hide.
        m_Button_LeftArrow.gameObject.SetActive(iNextObj != m_GameObject_StageList[0]);
        m_Button_RightArrow.gameObject.SetActive(iNextObj != m_GameObject_StageList[m_RequireStageCount - 1]);
    }

    /// <summary>
    /// 아이템을 쓰게됨
    /// </summary>
    public void UseSelectItem(UIItemFrame iItemFrame)
    {
        // Sends a request to use one unit of the selected frame's item; the third argument is 0.
        // The popup stays open after the request.
        Singleton<Bag>.Inst.SendUseBagItem(iItemFrame.ItemID, 1, 0);
    }

    /// <summary>
    /// 최초 열릴 때 한번만 실행됨
    /// </summary>
    public void UpdateDataIntoUI()
    {
        // Forwards the refresh to each page in use only, not to pooled pages beyond
        // m_RequireStageCount.
        for (int i = 0; i < m_RequireStageCount; i++)
        {
            m_OneSingleObtain_DataList[i].UpdateDataIntoUI();
        }
    }

    /// <summary>
    /// 아이템 프레임을 선택함
    /// </summary>
    /// <param name="iItemFrame">선택된 프레임을 다른 프레임에게 충돌 시킴</param>
    public void SelectFrameController(UIItemFrame iItemFrame)
    {
        // Passes the chosen frame to every page in use, so each page can update its own frames.
        for (int i = 0; i < m_RequireStageCount; i++)
        {
            m_OneSingleObtain_DataList[i].SelectFrameController(iItemFrame);
        }
    }

    /// <summary>
    /// 해당 UI가 초기화 될 때 발생
    /// </summary>
    public void ResetObtainUI()
    {
        // 끝나지 않은 연출 제거
        if (m_Coroutine_Controller != null)
        {
            // Stops an unfinished presentation first, so it cannot re-enable buttons after the
            // reset.
            StopCoroutine(m_Coroutine_Controller);
            m_Coroutine_Controller = null;
        }

        if (m_TweenPosition_Controller != null)
        {
            m_TweenPosition_Controller.enabled = false;
            m_TweenPosition_Controller = null;
        }

        // 원래의 것으로 되돌림
        m_Button_Confirm.gameObject.SetActive(false);
        m_Button_Cancel.gameObject.SetActive(false);
        m_Transform_AnyPlace.gameObject.SetActive(false);

        // Scroll view, spring movement, clip offset and grid position are all returned to the
        // start, so the next opening begins at the first page.
        m_StageScrollView.transform.localPosition = m_Reposition_StageScrollView;

        if (m_Panel_StageScrollView.transform.transform.GetComponent<SpringPanel>())
        { m_Panel_StageScrollView.transform.transform.GetComponent<SpringPanel>().enabled = false; }

        m_Panel_StageScrollView.clipOffset = Vector2.zero;
        m_Grid_StageController.transform.localPosition = Vector3.zero;
        m_SelectItem = null;

        // All pages are reset and hidden, including pooled ones beyond the current count, ready
        // for reuse by OnOpenUI.
        for (int i = 0; i < m_OneSingleObtain_DataList.Count; i++)
        {
            m_OneSingleObtain_DataList[i].ResetObtainUI();
        }

        for (int i = 0; i < m_GameObject_StageList.Count; i++)
        {
            m_GameObject_StageList[i].SetActive(false);
        }

        // The mask is turned back on so input stays blocked during the next presentation;
        // ShowObtainDynamically turns it off after the last page.
        m_Collider_Mask.gameObject.SetActive(true);
    }

    /// <summary>
    /// 해당 UI에서 제목의 색상을 결정함 (+추가적 UI상의 변동사항)
    /// </summary>
    /// <param name="iIntent">UI2개의 문자의 내용, 그리고 색상을 결정짓는 정보</param>
    public void SetObtainUIStyle(EIntent iIntent)
    {
        // Single-page modes show the first title; multi mode shows the second title and moves the
        // frame pieces outward. TextReward and Error change nothing here.
        switch (iIntent)
        {
            case EIntent.ViewReward:
            case EIntent.GetReward:
            case EIntent.UseItem:
                m_Title_1.gameObject.SetActive(true);
                m_Title_2.gameObject.SetActive(false);

                // Single-page layout: a mask 294 high, with the edges and buttons at ±180.
                m_Collider_Mask.size = new Vector3(1024, 294, 0);
                m_Sprite_Emblem.transform.localPosition = new Vector3(-440, -180, 0);
                m_Sprite_EdgeOn.transform.localPosition = new Vector3(0, 180, 0);
                m_Sprite_EdgeDown.transform.localPosition = new Vector3(0, -180, 0);
                m_Button_Confirm.transform.localPosition = new Vector3(345, -180, 0);
                m_Button_Cancel.transform.localPosition = new Vector3(160, -180, 0);
                break;
            case EIntent.MultiReward: // 연출이 추가됨 (5개)
                m_Title_1.gameObject.SetActive(false);
                m_Title_2.gameObject.SetActive(true);

                // Multi layout: the mask is 100 taller (394), and the edges, emblem and buttons
                // move 50 further out to ±230 to match.
                m_Collider_Mask.size = new Vector3(1024, 394, 0);
                m_Sprite_Emblem.transform.localPosition = new Vector3(-440, -230, 0);
                m_Sprite_EdgeOn.transform.localPosition = new Vector3(0, 230, 0);
                m_Sprite_EdgeDown.transform.localPosition = new Vector3(0, -230, 0);
                m_Button_Confirm.transform.localPosition = new Vector3(345, -230, 0);
                m_Button_Cancel.transform.localPosition = new Vector3(160, -230, 0);
                break;
        }
    }

    /// <summary>
    /// 자식을 생성하는 역할
    /// </summary>
    private GameObject ReturnCloneObject(Transform iParent, GameObject iBaseObject)
    {
        // The clone is parented and then reset to unit scale and zero local position; OnOpenUI
        // sets the real page position afterwards.
        GameObject _NewObj = Instantiate(iBaseObject) as GameObject;
        _NewObj.transform.parent = iParent;
        _NewObj.transform.localScale = Vector3.one;
        _NewObj.transform.localPosition = Vector3.zero;
        return _NewObj;
    }
    #endregion

    #region 다수 보상 연출 : Story Mode
    // ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ----
    // 다수 보상 연출 : Story Mode
    // ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ----
    /// <summary>
    /// 다수 보상 가능한 UI의 연결용 함수
    /// </summary>
    /// <param name="iStageIndexWhichCallThisFuction">여기서 연출이 나와야 하는</param>
    public IEnumerator ShowObtainDynamically(int iStageIndexWhichCallThisFuction)
    {
        // Called with the index of the page that has finished; if another page follows, the grid
        // slides to it, otherwise the popup is finished.
        int _NextStageIndex = iStageIndexWhichCallThisFuction + 1;

        if (_NextStageIndex < m_RequireStageCount)
        {
            Vector3 _NowStagePosition = m_Grid_StageController.transform.localPosition;
            // The grid moves left by one panel width, so the next page ends up where the previous
            // one was.
            Vector3 _NewStagePosition = new Vector3(_NowStagePosition.x - m_Panel_StageScrollView.width, _NowStagePosition.y, _NowStagePosition.z);
            m_TweenPosition_Controller = TweenPosition.Begin(m_Grid_StageController.gameObject, 0.5f, _NewStagePosition);
            yield return new WaitForSeconds(0.5f);

            // Chains the presentation by starting the next page's own coroutine once the 0.5
            // second slide has had time to finish.
            StartCoroutine(m_OneSingleObtain_DataList[_NextStageIndex].m_Coroutine_Controller);
        }
        else
        {
            // Last page reached: input is released, dragging is allowed only with several pages,
            // and the closing controls for the mode appear.
            m_Collider_Mask.gameObject.SetActive(false);

            m_StageScrollView.enabled = m_RequireStageCount > 1 ? true : false;
            m_Button_LeftArrow.enabled = true;
            m_Button_RightArrow.enabled = true;

            switch (m_Intent)
            {
                case EIntent.GetReward:
                    m_Transform_AnyPlace.gameObject.SetActive(true);
                    break;
                case EIntent.ViewReward:
                case EIntent.MultiReward:
                    m_Button_Confirm.gameObject.SetActive(true);
                    break;
                case EIntent.UseItem:
                    m_Button_Confirm.gameObject.SetActive(true);
                    m_Button_Cancel.gameObject.SetActive(true);
                    break;
            }

            // Marks the last page as centered, matching the grid's final position.
            m_StageYouLookingAt = m_RequireStageCount;
        }

        // Arrows follow the page being moved to; with 3 pages and index 0 finished, next is 1, so
        // both arrows show, and at next = 2 only the left arrow shows.
        if (m_RequireStageCount > 1)
        {
            m_Button_LeftArrow.gameObject.SetActive(_NextStageIndex > 0);
            m_Button_RightArrow.gameObject.SetActive(_NextStageIndex < (m_RequireStageCount - 1));
        }
    }
    #endregion

    #region 보상 자료형 관리
    // ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ----
    // 보상 자료형 관리
    // ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ----

    /// <summary>
    /// 비어 있거나 같은 것을 제거함
    /// </summary>
    public RewardData[] F5_RewardData(RewardData[] iRewardData)
    {
        // Merges rewards with the same kind and ID. For example (Item,5,2), (Item,5,3) and
        // (None,0,0) become one entry (Item,5,5).
        Dictionary<RewardKey, RewardData> _RewardDataList = new Dictionary<RewardKey, RewardData>();
        RewardKey _RewardKey;
        for (int i = 0; i < iRewardData.Length; i++)
        {
            // Only entries with both no kind and an ID of 0 are skipped; a None kind with a
            // nonzero ID is kept.
            if (iRewardData[i].kind == EReward.None && iRewardData[i].parameters[0] == 0)
            { continue; }

            _RewardKey.Kind = iRewardData[i].kind;
            _RewardKey.ID = iRewardData[i].parameters[0];

            if (_RewardDataList.ContainsKey(_RewardKey))
            {
                // The amount is added to parameters[1] of the entry first stored for this key,
                // which is the instance from the input array.
                _RewardDataList[_RewardKey].parameters[1] += iRewardData[i].parameters[1];
            }
            else
            {
                _RewardDataList.Add(_RewardKey, iRewardData[i]);
            }
        }

        RewardData[] _NewReward = new RewardData[_RewardDataList.Count];
        // Result order follows the dictionary's enumeration of values.
        _RewardDataList.Values.CopyTo(_NewReward, 0);
        return _NewReward;
    }

    /// <summary>
    /// 비어 있거나 같은 것을 제거함
    /// </summary>
    public List<RewardData[]> F5_RewardDataList(List<RewardData[]> iRewardDataList)
    {
        // Like F5_RewardData, but each inner array is merged on its own, so equal rewards in
        // different arrays stay on separate pages.
        List<RewardData[]> _OutCome = new List<RewardData[]>();
        Dictionary<RewardKey, RewardData> _RewardDataList = new Dictionary<RewardKey, RewardData>();
        RewardKey _RewardKey;
        for (int i = 0; i < iRewardDataList.Count; i++)
        {
            RewardData[] _NeedCheckData = iRewardDataList[i];
            for (int j = 0; j < _NeedCheckData.Length; j++)
            {
                if (_NeedCheckData[j].kind == EReward.None && _NeedCheckData[j].parameters[0] == 0)
                { continue; }

                _RewardKey.Kind = _NeedCheckData[j].kind;
                _RewardKey.ID = _NeedCheckData[j].parameters[0];

                if (_RewardDataList.ContainsKey(_RewardKey))
                {
                    _RewardDataList[_RewardKey].parameters[1] += _NeedCheckData[j].parameters[1];
                }
                else
                {
                    // Stores a new RewardData built from kind, ID and amount, so the later
                    // additions change this entry rather than the input.
                    _RewardDataList.Add(_RewardKey, new RewardData(_RewardKey.Kind, _RewardKey.ID, _NeedCheckData[j].parameters[1]));
                }
            }

            RewardData[] _NewReward = new RewardData[_RewardDataList.Count];
            _RewardDataList.Values.CopyTo(_NewReward, 0);
            // Cleared after each array so the next page starts with no merged totals.
            _RewardDataList.Clear();
            _OutCome.Add(_NewReward);
        }
        return _OutCome;
    }

    /// <summary>
    /// ItemData[]를 RewardData[]로 변환 (개수는 곧 가지고 있는 수량)
    /// </summary>
    public RewardData[] ItemDataToRewardData(ItemData[] iItemData)
    {
        RewardData[] _NewReward = new RewardData[iItemData.Length];
        EReward _EReward = EReward.Item;

        for (int i = 0; i < iItemData.Length; i++)
        {
            ushort _Id = iItemData[i].Id;
            // The reward amount is how many the bag holds now, not a value taken from the
            // ItemData.
            int _ItemCount = Singleton<Bag>.Inst.GetItemCount(iItemData[i].Id);

            _NewReward[i] = new RewardData(_EReward, _Id, (uint)_ItemCount);
        }

        return _NewReward;
    }

    /// <summary>
    /// ushort[]를 RewardData[]로 변환 (개수는 곧 가지고 있는 수량)
    /// </summary>
    public RewardData[] ItemIDToRewardData(ushort[] iItemID)
    {
        RewardData[] _NewReward = new RewardData[iItemID.Length];
        EReward _EReward = EReward.Item;

        for (int i = 0; i < iItemID.Length; i++)
        {
            ushort _Id = iItemID[i];
            // Same conversion as ItemDataToRewardData, starting from bare item IDs.
            int _ItemCount = Singleton<Bag>.Inst.GetItemCount(iItemID[i]);

            _NewReward[i] = new RewardData(_EReward, _Id, (uint)_ItemCount);
        }

        return _NewReward;
    }
    #endregion

    #region 실제로 개개인이 사용할 보상 개별 체크
    // ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ----
    // 실제로 개개인이 사용할 보상 개별 체크
    // ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ---- ----

    /// <summary>에너지가 부족한 경우 회복물들을 꺼냄</summary>
    /// <param name="iNeedCloseUIObj">부족한 에너지가 나온 경우 닫을 대상이 있다면 집어넣음</param>
    public static void Show_NoEnergy(GameObject iNeedCloseUIObj = null)
    {
        // Energy variant: if the player holds none of the energy restore items, the main
        // interface's energy handler runs instead of this popup; 307 is the title text entry.
        Excute_ShowNoResource(Consts.Permanent_EnergyRestore_Item_Array, UIs.GetUI<UIMain_interface>().OnClickEnergy, ELimitKind.EnergyLimit, 307, iNeedCloseUIObj);
    }

    /// <summary>스태미나가 부족한 경우 회복물들을 꺼냄</summary>
    /// <param name="iNeedCloseUIObj">부족한 에너지가 나온 경우 닫을 대상이 있다면 집어넣음</param>
    public static void Show_NoPhysical(GameObject iNeedCloseUIObj = null)
    {
        // Stamina variant using the physical restore item IDs, the main interface's stamina
        // handler as fallback, and title text entry 2148.
        Excute_ShowNoResource(Consts.USE_ITEMID_PHYSICAL, UIs.GetUI<UIMain_interface>().OnClickPhysical, ELimitKind.StaminaLimit, 2148, iNeedCloseUIObj);
    }

    /// <summary>    
    /// 아이템의 정보가 들어있는 해당 배열의 갯수가 모두 0개인 경우 발생시킬 동작을 입력합니다.
    /// </summary>
    private static void Excute_ShowNoResource(ushort[] iRestoreItemArray, System.Action iNoItemAction
        , ELimitKind iLimitKind, uint iTitleTextIndex, GameObject iNeedCloseUIObj = null)
    {
        bool _NoItem = true;
        // Stops at the first restore item with a count above zero; an empty array leaves _NoItem
        // true and runs the fallback.
        for (int i = 0; i < iRestoreItemArray.Length; i++)
        {
            ushort _ItemID = iRestoreItemArray[i];
            int _ItemCount = Singleton<Bag>.Inst.GetItemCount(_ItemID);

            if (_ItemCount > 0)
            {
                _NoItem = false;
                break;
            }
        }

        if (_NoItem)
        {
            iNoItemAction();
        }
        else
        {
            object[] _Param = new object[] { iNeedCloseUIObj };
            // Arguments follow the OnOpenUI slot order; Text 308 becomes the page subtitle in slot
            // 5, and _Param reaches the callback through slot 7.
            UIs.OpenUI<UIObtain>
                (iRestoreItemArray, EIntent.UseItem, iLimitKind, EBonusKind.None
                    , Text.Get(iTitleTextIndex), Text.Get(308), new CloseButtonCallback(NoEnergyReact_CloseUseItem), _Param);

            // The calling UI object is hidden while the popup is open; NoEnergyReact_CloseUseItem
            // shows it again on close.
            if (iNeedCloseUIObj != null)
            {
                iNeedCloseUIObj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 아이템 선택 후 닫기버튼 누르면 발생한다.
    /// </summary>
    private static void NoEnergyReact_CloseUseItem(object[] iParam)
    {
        // Slot 0 holds the object hidden by Excute_ShowNoResource; it may be null when no object
        // was given, in which case nothing is shown again.
        if (iParam.Length <= 0)
        { return; }

        GameObject _NeedActiveObj = (GameObject)iParam[0];
        if (_NeedActiveObj != null)
            _NeedActiveObj.SetActive(true);
    }
    #endregion
}
