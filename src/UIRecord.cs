/*
 * Runs a scroll-styled chapter memory screen: loading builds one scroll item per recall chapter
 * and starts an asynchronous load of the editor save packs, and every open recolors those items by
 * each chapter's unlock flag. Clicking an unlocked scroll or arrow only sends a chapter request to
 * the server, while EnterScroll fills the inside view and plays the opening animation. The screen
 * moves from OutsideUI to InsideUI to FullScreen and back, and two tween flags behind
 * m_IsControllable make most click handlers ignore input while an animation runs. From full
 * screen, sharing checks the Facebook login, shows a message dialog, posts a share link and, once
 * a success result arrives, requests a reward if the chapter was not shared before. Background
 * character labels and dialog buttons are pooled and reused from chapter to chapter.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 紀錄本遊戲過去劇情的地方，視覺風格類似卷軸，各章節的回憶分別儲存，可以進行章節切換。
/// 開啟章節後會顯示背景圖、背景字串與已解鎖的對話，點選對話會開啟該對話內容。
/// 背景圖可以放大與縮小，放大狀態下可分享至Facebook。
/// </summary>
public class UIRecord : UIController
{
    /// <summary>
    /// 開啟回憶「本身」的狀態
    /// OutsideUI：外容器狀態。
    /// InsideUI：內部狀態。
    /// FullScreen：畫面最大化狀態。
    /// Sharing：分享中的等待狀態。
    /// </summary>
    public enum RecordState
    {
        /// <summary>
        /// Scroll is an alias of OutsideUI, so the implicit numbering continues from 0: InsideUI is
        /// 1, FullScreen 2 and Sharing 3. Comparing against either alias gives the same result.
        /// </summary>
        OutsideUI = 0,
        Scroll = OutsideUI,     // the scroll list, where a chapter reply opens its scroll
        InsideUI,
        FullScreen,
        Sharing,
    }

    /// <summary>
    /// 開啟回憶「本身」的狀態
    /// OutsideUI：外容器狀態。
    /// InsideUI：內部狀態。
    /// FullScreen：畫面最大化狀態。
    /// Sharing：分享中的等待狀態。
    /// </summary>
    public RecordState m_NowState;
    /// <summary>
    /// 回憶卷中右方可點選的物件，預設關閉
    /// </summary>
    public  GameObject      m_GameObject_ScrollBase;
    /// <summary>
    /// 背景圖上的連動連結按鈕(底下的名稱)
    /// </summary>
    public GameObject m_GameObject_DialogBase;
    /// <summary>
    /// 背景上的字體的(基底)
    /// 如果該項目為空時，代表該背景上無字串，關閉本物件
    /// </summary>
    public GameObject m_GameObject_BackgroundTextBase;

    /// <summary>
    /// 主回憶介面左方之卷軸選擇
    /// </summary>
    public UIScrollView m_ScrollView_ScrollList;

    /// <summary>
    /// 各個對話選項的容器
    /// </summary>
    public UIScrollView m_ScrollView_DialogList;

    /// <summary>
    /// 現在的章節數
    /// </summary>
    public  int         m_NowChapterIndex;

    /// <summary>
    /// 在螢幕最大化時，退出最大化與關閉回憶而用
    /// +
    /// 當在回憶的內部時，縮小也是用到這個變數。
    /// </summary>
    public int m_FirstOpenChapterIndex;
    
    /// <summary>
    /// 背景背景組件之 [2DPanel]
    /// </summary>
    public UIPanel m_Panel_Background;
    /// <summary>
    /// 背景的[2DTexture] 
    /// </summary>
    public UITexture m_Texture_Background;
    /// <summary>
    /// 背景的印章 [2DTexture] 
    /// </summary>
    public UITexture m_Texture_Seal;

    /// <summary>
    /// 左方箭頭按鈕
    /// </summary>
    public GameObject m_GameObject_LeftArrow;
    /// <summary>
    /// 右方箭頭按鈕
    /// </summary>
    public GameObject m_GameObject_RightArrow;

    /// <summary>
    /// 物件的外部(畫面最左方)
    /// </summary>
    public Transform m_Transform_Outside;
    /// <summary>
    /// 物件的內部(畫面最左方)
    /// </summary>
    public Transform m_Transform_Inside;
    /// <summary>
    /// 負責背景全螢幕底下的容器
    /// </summary>
    public Transform m_Transform_FullScreenController;   
    /// <summary>
    /// 負責分享對話框的容器
    /// </summary>
    public Transform m_Transform_ShareDialogController;
    
    /// <summary>
    /// 回憶卷的軸(打開時會有動作)
    /// </summary>
    public Transform m_Transform_ScrollAxle;
    /// <summary>
    /// 回憶卷的紙面(打開時會有動作)
    /// </summary>
    public Transform m_Transform_ScrollPaper;

    /// <summary>
    /// 回憶分享等待(灌水中)
    /// </summary>
    public Transform m_Transform_ShareWaiting;

    /// <summary>
    /// 章節的標題
    /// </summary>
    public UILabel m_Label_ChapterTitle;
    /// <summary>
    /// 提示分享獎勵的文字
    /// </summary>
    public UILabel m_Label_ShareInfomation;

    /// <summary>
    /// 分享到Facebook的實體按鈕
    /// </summary>
    public Transform m_Transform_ShareButton;
    /// <summary>
    /// 提示新功能有附帶獎勵
    /// </summary>
    public Transform m_Transform_ShareInfomation;

    /// <summary>
    /// 分享內容(字)
    /// </summary>
    public UIInput m_Input_CustomizedString;

    /// <summary>
    /// 是否可操作(卷軸與背景均未進行動畫時)
    /// </summary>
    private bool m_IsControllable
    {
        get{            
            // True only when neither the scroll animation nor the background animation is running;
            // most click handlers return at once while it is false.
            return !m_IsScrollTween && !m_IsBackgroundTween;     
        }
    }
    /// <summary>
    /// 是否正在進行卷軸的滾動
    /// </summary>
    private bool m_IsScrollTween;
    /// <summary>
    /// 是否正在進行背景全螢幕
    /// </summary>
    private bool m_IsBackgroundTween;


    /// <summary>
    /// [2DTexture] 用於分享的圖片預覽
    /// </summary>
    public UITexture        m_Texture_SharePreview;

    /// <summary>
    /// 儲存卷軸內容的資料
    /// </summary>
    private List<GameObject> m_GameObject_ScrollList = new List<GameObject>();
    /// <summary>
    /// 儲存對話內容的資料
    /// </summary>
    private List<MRecordDialogInfo>      m_DialogInfo_List = new List<MRecordDialogInfo>();
    /// <summary>
    /// 儲存背景字串內容的資料
    /// </summary>
    private List<GameObject>   m_GameObject_BackgroundTextList = new List<GameObject>();
    /// <summary>
    /// 讀取回憶資料檔案[RecallData]
    /// </summary>
    private List<RecallData>    m_RecordData_List = new List<RecallData>();
    /// <summary>
    /// 讀取回憶對話檔案[RecallDialogData]
    /// </summary>
    private List<RecallDialogData> m_DialogData_List = new List<RecallDialogData>();
    /// <summary>
    /// 讀取回憶戰士訪談檔案[StoryData]
    /// </summary>
    private List<StoryData> m_StoryData_List = new List<StoryData>();
    /// <summary>
    /// 讀取回憶內容檔案[RecordEditorData]
    /// </summary>
    private List<RecordEditorData> m_SavePack_List= new List<RecordEditorData>();
    /// <summary>
    /// 臉部圖片--由四個戰士所構成
    /// </summary>
    public UISprite[] m_Sprite_WarriorHeadPicArray = new UISprite[4];
    /// <summary>
    /// 選取到按鈕後按鈕之 normal圖片
    /// </summary>
    private string      m_DialogFrame_Select = "button_007_D";
    /// <summary>
    /// 非選取到按鈕後按鈕之 normal圖片
    /// </summary>
    private string      m_DialogFrame_Other = "button_007_N";

    /// <summary>
    /// 載入完成後，達到該UI初始化
    /// 1.建立卷軸資料，生成所需數量ChapterBase、設定資料。
    /// 2.依照data設定該章節之資料
    /// </summary>
    protected override void OnLoadComplete()
    {
        // Takes a list snapshot of the recall table; an index into this list is the chapter index
        // used by item names, arrows, m_NowChapterIndex and the share call.
        m_RecordData_List = Singleton<Data>.Inst.m_RecallData.Values.ToList();
        //--卷軸資料設定
        for (int i = 0; i < m_RecordData_List.Count; i++)
        {
            //生成對話資料 
            m_GameObject_ScrollList.Add((GameObject.Instantiate(m_GameObject_ScrollBase) as GameObject));           
            // The index string becomes the object name, and OnClick_Scroll parses it back with
            // StringUtil.ToInt, so renaming the clones breaks the chapter lookup.
            m_GameObject_ScrollList[i].name              = i.ToString();
            m_GameObject_ScrollList[i].SetActive(true);
            // Clones share the template's parent, so they live in the same scrolling list as the
            // template.
            m_GameObject_ScrollList[i].transform.parent = m_GameObject_ScrollBase.transform.parent;
            // Each item is then placed 160 units right of the template, e.g. item 0 at the
            // template's x and item 2 at x + 320; ResetUI and CloseScroll use the same spacing.
            m_GameObject_ScrollList[i].transform.localScale = Vector3.one;
            //資料設定
            m_GameObject_ScrollList[i].transform.localPosition = new Vector3(m_GameObject_ScrollBase.transform.localPosition.x + i * 160, m_GameObject_ScrollBase.transform.localPosition.y, m_GameObject_ScrollBase.transform.localPosition.z);
            // Only the index and name labels are filled here; colors depend on unlock flags and
            // are set on every open in OnOpenUI.
            MRecordScrollInfo scrollInfo = m_GameObject_ScrollList[i].GetComponent<MRecordScrollInfo>();
            scrollInfo.m_Label_ScrollIndex.text = Text.Get(m_RecordData_List[i].ChapterTitle);
            scrollInfo.m_Label_ScrollName.text  = Text.Get(m_RecordData_List[i].ChapterName);
        }
        // Only the template is hidden; the clones were activated one by one above.
        m_GameObject_ScrollBase.SetActive(false);



        // The save packs arrive asynchronously through LoadFinish; until then m_SavePack_List is
        // empty, and SetInsideData finds no pack and leaves the background untouched.
        RMS.LoadEx<TextAsset>("RecordEditorData", LoadFinish);
        base.OnLoadComplete();
    }
    /// <summary>
    /// Every open first resets the screen to the outside state and then recolors all scroll items,
    /// so chapters unlocked since the last visit show up.
    /// </summary>
    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        base.OnOpenUI(callByPrevius, paramList);

        ResetUI();

        //設定顏色    
        for (int i = 0; i < m_RecordData_List.Count; i++)
        {
            // Reads the chapter's unlock bit from the role's flag byte array, using the chapter's
            // flag number as the index.
            bool isUnlock = Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, m_RecordData_List[i].ChapterUnlockFlag);

            MRecordScrollInfo scrollInfo = m_GameObject_ScrollList[i].GetComponent<MRecordScrollInfo>();

            // The ink sprite is shown only on unlocked chapters.
            scrollInfo.m_Sprite_ScrollInk.gameObject.SetActive(isUnlock);

            // Unlocked labels are white with a black effect; locked ones take the two record
            // unlock colors from Consts.
            scrollInfo.m_Label_ScrollIndex.color  = isUnlock ? Color.white : Consts.RecordUnlockColor;
            scrollInfo.m_Label_ScrollIndex.effectColor  = isUnlock ? Color.black : Consts.RecordUnlockEffectColor;
            scrollInfo.m_Label_ScrollName.color  = isUnlock        ?  Color.white : Consts.RecordUnlockColor;
            scrollInfo.m_Label_ScrollName.effectColor = isUnlock? Color.black : Consts.RecordUnlockEffectColor;         
        }
    }

    /// <summary>
    /// Opens only at role level 7 or above; level 6 shows a centered message with 7 formatted in
    /// and returns false, while level 7 passes.
    /// </summary>
    public override bool CanOpenUI(params object[] paramList)
    {
        if (Singleton<Role>.Inst.roleData.level < 7)
        {
            // The level threshold is cast to byte before it is formatted into the localized text.
            UIs.AddCenterMessage(string.Format(Text.Get(2073), (byte)7), false);
        }
    
        return Singleton<Role>.Inst.roleData.level >= 7;
    }


    /// <summary>
    /// 2014_0815_16:14:26
    /// 重設面板
    /// 
    /// </summary>
    public void ResetUI()
    {
        //重設UI狀態
        m_NowState = RecordState.OutsideUI;
        // Clearing both tween flags makes m_IsControllable true again, even if a coroutine had set
        // them.
        m_IsScrollTween = false;
        m_IsBackgroundTween = false;
        //滾動軸面板
        for (int i = 0; i < m_GameObject_ScrollList.Count; i++)
        {
            // Undoes OpenScroll's fade-out and move: every item goes back to full alpha and its
            // slot 160 × index right of the template.
            m_GameObject_ScrollList[i].GetComponent<UIWidget>().alpha = 1;
            m_GameObject_ScrollList[i].transform.localPosition =  new Vector3(m_GameObject_ScrollBase.transform.localPosition.x + i * 160, m_GameObject_ScrollBase.transform.localPosition.y, m_GameObject_ScrollBase.transform.localPosition.z);
        }      
        // Puts the chapter list back at its starting scroll position; the position and the clip
        // offset are reset together.
        m_ScrollView_ScrollList.transform.localPosition = new Vector3(0, -50, 0);
        m_ScrollView_ScrollList.gameObject.GetComponent<UIPanel>().clipOffset = new Vector2(0, 0);
        //背景面板
        m_Panel_Background.depth        = 24;
        // Depth 24 and sorting order 20 are the resting values that ShrinkBackgroundTexture also
        // restores; ExtendBackgroundTexture raises them to 50 and 51.
        m_Panel_Background.sortingOrder = 20;
        //UI面板
        m_Transform_Outside.gameObject.SetActive(true);
        // Only the outer container is visible after a reset.
        m_Transform_Inside.gameObject.SetActive(false);
        //全螢幕面板
        m_Transform_FullScreenController.gameObject.SetActive(false);
        // The full-screen controls, the share dialog and the share waiting overlay all start
        // hidden.
        m_Transform_ShareDialogController.gameObject.SetActive(false);
        m_Transform_ShareWaiting.gameObject.SetActive(false);
        //自訂文字面板
        m_Input_CustomizedString.value = string.Empty;
    }
    /// <summary>
    /// 設定回憶卷內部使用到所有的元件 
    /// +
    /// [2014_0817_03:48:37]
    /// 本方法可以置換回憶資料、劇情、背景故事等等！
    /// </summary>
    public void SetInsideData()
    {
        // Needs m_NowChapterIndex to be a valid index into m_RecordData_List.
        RecallData recordData = m_RecordData_List[m_NowChapterIndex];       
        //找出是否有該儲存包，若有則先執行載入儲存包
        bool isExistSave = false;
        // Linear search by save pack name; the first match is applied. With no match, the previous
        // chapter's background, seal and labels stay as they are.
        for (int i = 0; i < m_SavePack_List.Count; i++ )
        {
            if (recordData.BackgroundSavePackName == m_SavePack_List[i].SavePackName)
            {
                isExistSave = true;
                SetSavePackData(m_SavePack_List[i]);
                break;
            }
        }

        //設定分享圖片
        m_Texture_SharePreview.mainTexture = null;
        // The preview is cleared first and then filled asynchronously from the chapter's share
        // icon URL; the target texture travels as the callback parameter.
        string url = recordData.ShareIconURL;
        CoroutineMgr.StartCoroutineEx(TextureManager.LoadTextureFromUrl(url, LoadEndCallback, m_Texture_SharePreview));

        //章節名稱
        m_Label_ChapterTitle.text = Text.Get(recordData.ChapterName);
        //左右箭頭按鈕設定
        SetArrowButton(m_NowChapterIndex);
        //已解鎖對話區塊
        SetDialogList(recordData);
        //戰士訪談
        SerWarriorStory(recordData);
    }
    /// <summary>
    /// Callback for the URL texture load; it puts the loaded texture on the UITexture passed as the
    /// parameter and does nothing when the parameter is not a UITexture.
    /// </summary>
    private void LoadEndCallback(Texture iTexture, object iParameter)
    {
        UITexture targetTexture = iParameter as UITexture;

        if (iParameter == null || !(iParameter is UITexture))
        {
            return;
        }
        targetTexture.mainTexture = iTexture;
    }
    /// <summary>
    /// 設定儲存包資料
    /// </summary>
    /// <param name="iEditorData">i editor data.</param>
    private void SetSavePackData(RecordEditorData iEditorData)
    {        
        //更換背景圖與載入其貼圖
        TextureManager.Load(iEditorData.BackgroundTextrueName, m_Texture_Background, ResourceManagement.ResAllocKind.OnDemand);          
        
        //設定印章圖案
        if (iEditorData.IsSealExist)
        {
            // The seal's width and height come from SealSize[0] and SealSize[1], and its local
            // position from the three SealPosition values.
            TextureManager.Load(iEditorData.SealName, m_Texture_Seal, ResourceManagement.ResAllocKind.OnDemand);            
            m_Texture_Seal.width  = iEditorData.SealSize[0];
            m_Texture_Seal.height = iEditorData.SealSize[1];
            m_Texture_Seal.transform.localPosition = new Vector3(iEditorData.SealPosition[0], iEditorData.SealPosition[1], iEditorData.SealPosition[2]);            
        }
        // The seal is shown or hidden on every call, so a pack without a seal hides the previous
        // chapter's seal.
        m_Texture_Seal.gameObject.SetActive(iEditorData.IsSealExist);
        //設定背景字串
        string contentString = Text.Get(iEditorData.TextID);
        // The localized background text is split into single characters, and each character gets
        // its own label and shadow pair.
        char[] contentAllText = contentString.ToCharArray();        
        
        UILabel mainLabel,backLabel;
        // The label pool grows only when this text is longer than any earlier one, so objects are
        // created once and reused across chapters.
        for (int i = 0; i < contentAllText.Length; i++)
        {
            // 當資料點不足時 生成GameObject
            if (i >= m_GameObject_BackgroundTextList.Count)
            {
                m_GameObject_BackgroundTextList.Add((GameObject.Instantiate(m_GameObject_BackgroundTextBase) as GameObject));
                m_GameObject_BackgroundTextList[i].name = (i).ToString();
                // Labels are parented under the background texture, so they move and scale with it
                // during extend and shrink.
                m_GameObject_BackgroundTextList[i].transform.parent = m_Texture_Background.transform;
                m_GameObject_BackgroundTextList[i].transform.localScale = Vector3.one;                
            }
            mainLabel                               = m_GameObject_BackgroundTextList[i].GetComponent<UILabel>();           
            backLabel                               = m_GameObject_BackgroundTextList[i].GetComponent<MRecordTextInfo>().m_Label_Shadow;
            // The editor data holds one label entry per character, taken by the same index i.
            SetLabelData(contentAllText[i], mainLabel, backLabel, iEditorData.LabelDataList[i]);
        }
        // The template stays hidden; only the clones are switched on, inside SetLabelData.
        m_GameObject_BackgroundTextBase.SetActive(false);
        //當所有文字都顯示結束時，將剩餘待補充之物件關閉
        for (int i = contentAllText.Length; i < m_GameObject_BackgroundTextList.Count; i++)
        {
            // Hides pool entries left from a longer earlier text; e.g. after a 12-character text,
            // an 8-character one hides entries 8 to 11.
            m_GameObject_BackgroundTextList[i].SetActive(false);
        }
    }
    /// <summary>
    /// 對傳入之標籤做資料編輯；編輯包含顯示之文字與陰影、位置、顏色、字體大小、陰影大小等等
    /// </summary>
    private void SetLabelData(char iChar, UILabel iMainLabel,UILabel iBackLabel,RecordEditorLabelData iLabelData)
    {
        //Label之前實體化完成後就處於關閉之狀態，此處進行打開
        iMainLabel.gameObject.SetActive(true);

        //主體文字內容
        iMainLabel.gameObject.transform.localPosition = new Vector3(iLabelData.TextPosition[0], iLabelData.TextPosition[1], iLabelData.TextPosition[2]);
        // Main label and shadow show the same character, each with its own position, size, color
        // and effect.
        iMainLabel.text                               = iChar.ToString();
        iMainLabel.fontSize                           = iLabelData.TextFontSize;
        // Colors are built from four floats in R, G, B, A order.
        iMainLabel.color                              = new Color(iLabelData.TextColor[0], iLabelData.TextColor[1], iLabelData.TextColor[2], iLabelData.TextColor[3]);
        // The stored effect style is converted through int to NGUI's UILabel.Effect.
        iMainLabel.effectStyle                        = (UILabel.Effect)(int)iLabelData.TextEffectStyle;
        iMainLabel.effectColor                        = new Color(iLabelData.TextEffectColor[0], iLabelData.TextEffectColor[1], iLabelData.TextEffectColor[2], iLabelData.TextEffectColor[3]);
        iMainLabel.effectDistance                     = new Vector2(iLabelData.TextEffectDistance[0], iLabelData.TextEffectDistance[1]);
        // The main label sits at depth 20 and the shadow at 18, so the shadow draws beneath it.
        iMainLabel.depth                              = 20;

        //陰影本體
        iBackLabel.gameObject.SetActive(true);

        iBackLabel.gameObject.transform.localPosition = new Vector3(iLabelData.ShadowPosition[0], iLabelData.ShadowPosition[1], iLabelData.ShadowPosition[2]);
        iBackLabel.text                               = iChar.ToString();
        iBackLabel.fontSize                           = iLabelData.ShadowFontSize;
        iBackLabel.color                              = new Color(iLabelData.ShadowColor[0], iLabelData.ShadowColor[1], iLabelData.ShadowColor[2], iLabelData.ShadowColor[3]);
        iBackLabel.effectStyle                        = (UILabel.Effect)(int)iLabelData.ShadowEffectStyle;
        iBackLabel.effectColor                        = new Color(iLabelData.ShadowEffectColor[0], iLabelData.ShadowEffectColor[1], iLabelData.ShadowEffectColor[2], iLabelData.ShadowEffectColor[3]);
        iBackLabel.effectDistance                     = new Vector2(iLabelData.ShadowEffectDistance[0], iLabelData.ShadowEffectDistance[1]);
        // Shadow depth 18 keeps it under the main label's depth 20.
        iBackLabel.depth                              = 18;

    }
    /// <summary>
    /// 設置左右箭頭，解鎖後即出現，封印時則無法出現物件
    /// </summary>
    /// <param name="iChapterIndex">i chapter index.</param>
    private void SetArrowButton(int iChapterIndex)
    {
        // At the ends the neighbor index collapses to the current index, e.g. chapter 0 gives
        // leftIndex 0, and that equality is what hides the arrow.
        int leftIndex  = iChapterIndex - 1 < 0 ? iChapterIndex : iChapterIndex - 1;
        int rightIndex = iChapterIndex + 1 >= m_RecordData_List.Count ? iChapterIndex : iChapterIndex + 1;
        // An arrow appears only when the neighboring chapter exists and is unlocked; with 5
        // chapters at index 4, rightIndex stays 4 and the right arrow is hidden.
        bool leftArrow  = leftIndex == iChapterIndex ? false : Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, m_RecordData_List[leftIndex].ChapterUnlockFlag);
        bool rightArrow = rightIndex == iChapterIndex ? false : Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, m_RecordData_List[rightIndex].ChapterUnlockFlag);
        m_GameObject_LeftArrow.SetActive(leftArrow);
        m_GameObject_RightArrow.SetActive(rightArrow);
    }
    private void SetDialogList(RecallData iRecordData)
    {        
        // Rebuilt for each chapter with only the dialogs whose open flag is set, in their data
        // order; OnClick_Dialog indexes this list.
        m_DialogData_List.Clear();
        for (int i = 0; i < iRecordData.DialogData.Length; i++)
        {
            if (Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, iRecordData.DialogData[i].OpenFlag))
            {
                m_DialogData_List.Add(iRecordData.DialogData[i]);
            }
        }
        // Puts the dialog list back at its top position, resetting position and clip offset
        // together.
        m_ScrollView_DialogList.transform.localPosition = new Vector3(-285, 70, 0);
        m_ScrollView_DialogList.gameObject.GetComponent<UIPanel>().clipOffset = new Vector2(0, -110);
        // Dragging is enabled only with more than 3 entries; 3 or fewer stay fixed.
        m_ScrollView_DialogList.enabled = m_DialogData_List.Count > 3;
        // Any SpringPanel left by earlier dragging is disabled, so it cannot pull the list away
        // from the reset position.
        if(m_ScrollView_DialogList.gameObject.GetComponent<SpringPanel>())
        {
            m_ScrollView_DialogList.gameObject.GetComponent<SpringPanel>().enabled = false;
        }
        for (int i = 0; i < m_DialogData_List.Count; i++)
        {
            //生成基礎按鈕資料 
            if (i >= m_DialogInfo_List.Count)
            {
                // The button pool grows only when this chapter has more unlocked dialogs than any
                // earlier one.
                m_DialogInfo_List.Add((GameObject.Instantiate(m_GameObject_DialogBase) as GameObject).GetComponent<MRecordDialogInfo>());
                // The name is the index into m_DialogData_List that OnClick_Dialog parses.
                m_DialogInfo_List[i].gameObject.name              = i.ToString();
                m_DialogInfo_List[i].gameObject.transform.parent  = m_GameObject_DialogBase.transform.parent;
                m_DialogInfo_List[i].gameObject.transform.localScale = Vector3.one;
            }
            // Reused entries are reactivated and then stacked 85 units apart downward from the
            // template, e.g. entry 2 sits at the template's y minus 170.
            m_DialogInfo_List[i].gameObject.SetActive(true);
            //資料設定
            m_DialogInfo_List[i].gameObject.transform.localPosition = new Vector3(m_GameObject_DialogBase.transform.localPosition.x, m_GameObject_DialogBase.transform.localPosition.y - i * 85, m_GameObject_DialogBase.transform.localPosition.z);
            // The frame of each entry is then set to the unselected sprite, so no highlight
            // carries over from another chapter.
            m_DialogInfo_List[i].m_Label_DialogName.text = Text.Get(m_DialogData_List[i].DialogName);
            //預設均為未選取
            m_DialogInfo_List[i].m_Sprite_DialogFrame.normalSprite = m_DialogFrame_Other;
        }
        // The template stays hidden; only the clones are shown.
        m_GameObject_DialogBase.SetActive(false);        
        for (int i = m_DialogData_List.Count;i<m_DialogInfo_List.Count;i++) 
        {
            // Hides buttons left from a chapter that had more unlocked dialogs.
            m_DialogInfo_List[i].gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 戰士訪談，該資料目前仍在討論中，另外訪談要跨越多的地方，顏色、戰士故事關連量、四位戰士的訪問等等。
    /// </summary>
    private void SerWarriorStory(RecallData iRecordData)
    {
    }
    /// <summary>
    /// 設定Label高度，及其碰撞箱大小
    /// </summary>
    /// <param name="iLabel">i label.</param>
    /// <param name="iCollider">i collider.</param>
    public void OnChange_InputZone(UILabel iLabel, BoxCollider iCollider)
    { 
        // The collider is never shorter than 216; e.g. a 300-tall label gives center y −150 and
        // height 300. Width 760 centered at x 380 spans x 0 to 760, and the negative half-height
        // center puts its top at y 0.
        if(iLabel.height <= 216)
        {          
            iCollider.center = new Vector3(380,-108,0);
            iCollider.size   = new Vector3(760,216,0);
        }
        else
        {
            iCollider.center = new Vector3(380, -0.5f * iLabel.height, 0);
            iCollider.size   = new Vector3(760, iLabel.height, 0);
        }
    }
    public void OnClick_Scroll(GameObject iObj)
    {
        // Ignored while the scroll or background is animating.
        if (m_IsControllable == false)
        {
            return;
        }
        // The chapter index comes from the clicked item's name, set when it was cloned.
        m_NowChapterIndex = StringUtil.ToInt(iObj.name);
        // An unlocked chapter is only requested from the server here with protocol 32/2; entering
        // it is EnterScroll's work. A locked chapter shows a centered message instead.
        if (Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, m_RecordData_List[m_NowChapterIndex].ChapterUnlockFlag))
        {
            SendProtocol_32_2(m_RecordData_List[m_NowChapterIndex].ChapterID);
        }
        else
        {
            UIs.AddCenterMessage(Text.Get(2322), false);
        }
    }
    public void EnterScroll()
    {
        // The inside data is filled before the animation, so the content is ready when the inner
        // view appears.
        SetInsideData();
        StartCoroutine(OpenScroll());
    }
    IEnumerator OpenScroll()
    {
        m_IsScrollTween = true;
        // Remembers which item was moved, so CloseScroll returns that item to its slot even after
        // the arrows change m_NowChapterIndex.
        m_FirstOpenChapterIndex = m_NowChapterIndex;        
        //讓不需要出現的章節與捲軸淡出
        for (int i = 0; i < m_GameObject_ScrollList.Count; i++)
        {
            // The other items fade to alpha 0 over 0.25 s, while the chosen one stays visible.
            if (i != m_NowChapterIndex)
                TweenAlpha.Begin(m_GameObject_ScrollList[i], 0.25f, 0);
        }
        //等待淡出的時間
        yield return new WaitForSeconds(0.25f);
        //移動到中心
        TweenPosition.Begin(m_GameObject_ScrollList[m_NowChapterIndex], 0.5f, new Vector3(480 + 40 - m_ScrollView_ScrollList.transform.localPosition.x, 0, 0));        
        //等待捲軸移動完成
        yield return new WaitForSeconds(0.5f);
        //切換移動的方式
        m_Transform_Outside.gameObject.SetActive(false);
        // The move before it targets x 520 minus the list's own x, which gives 520 after ResetUI
        // sets the list x to 0. The views are swapped after the 0.25 s fade and 0.5 s move, and
        // input unlocks 0.25 s later, 1 s in all.
        m_Transform_Inside.gameObject.SetActive(true);
        //捲軸展開的動畫特效結束   
        yield return new WaitForSeconds(0.25f);
        // The state changes only at the end, so the back button cannot close the scroll midway.
        m_NowState = RecordState.InsideUI;
        m_IsScrollTween = false;
    }
    IEnumerator CloseScroll()
    {
        // Locks input for the whole 0.75 s closing sequence.
        m_IsScrollTween = true;
        //捲回捲軸
        TweenPosition.Begin(m_Transform_ScrollAxle.gameObject, 0.25f, new Vector3(601f, -37, 0));
        TweenPosition.Begin(m_Transform_ScrollPaper.gameObject,0.25f, new Vector3(1114f, -45, 0));
        yield return new WaitForSeconds(0.25f);
        // The views are swapped only after the roll-up, then the remembered item moves back to
        // template x plus 160 × its index.
        m_Transform_Outside.gameObject.SetActive(true);
        m_Transform_Inside.gameObject.SetActive(false);
        //捲回到原本所在地
        TweenPosition.Begin(m_GameObject_ScrollList[m_FirstOpenChapterIndex], 0.25f, new Vector3(m_GameObject_ScrollBase.transform.localPosition.x + m_FirstOpenChapterIndex * 160, 0, 0));
        yield return new WaitForSeconds(0.25f);
        //像上方的捲軸恢復淡入淡出功能
        for (int i = 0; i < m_GameObject_ScrollList.Count; i++)
        {
            // Every item fades back to alpha 1, undoing OpenScroll's fade-out.
            TweenAlpha.Begin(m_GameObject_ScrollList[i], 0.25f, 1);
        }
        yield return new WaitForSeconds(0.25f);
        // OutsideUI is set only after all tweens finish, so a back click that started the close
        // cannot also close the UI in the same call.
        m_NowState = RecordState.OutsideUI;
        m_IsScrollTween = false;
    }
    public void OnClick_Arrow(GameObject iObj)
    {
        //移動
        if (m_IsControllable == false)
        {
            return;
        }      
        // A click from neither arrow leaves the index unchanged, and the current chapter is
        // requested again.
        if (iObj == m_GameObject_LeftArrow)
        {//左方
            if (m_NowChapterIndex - 1 < 0)
            {
                return;
            }
            m_NowChapterIndex--;
        }
        else if (iObj == m_GameObject_RightArrow)
        {//右方
            if (m_NowChapterIndex + 1 >= m_RecordData_List.Count)
            {
                return;
            }
            m_NowChapterIndex++;
        }
        // The arrow only changes the index and requests the new chapter with protocol 32/2; a
        // locked chapter shows a centered message.
        if (Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, m_RecordData_List[m_NowChapterIndex].ChapterUnlockFlag))
        {
            SendProtocol_32_2(m_RecordData_List[m_NowChapterIndex].ChapterID);
        }
        else
        {
            UIs.AddCenterMessage(Text.Get(2322), false);
        }
    }
    public void OnClick_Dialog(GameObject iObj)
    {
        if (m_IsControllable == false)
        {
            return;
        }
        // Parses the button's index name, highlights only the clicked button, and opens UIDialog
        // with that entry's DialogID.
        int tempIndex = StringUtil.ToInt(iObj.name);
        for (int i = 0; i < m_DialogInfo_List.Count; i++)
        {
            if (m_DialogInfo_List[i].gameObject == iObj)
            {
                m_DialogInfo_List[i].m_Sprite_DialogFrame.normalSprite = m_DialogFrame_Select;
            }
            else
            {
                m_DialogInfo_List[i].m_Sprite_DialogFrame.normalSprite = m_DialogFrame_Other;
            }
        }

        //連動連結到回憶細項 + 開啟類似覆蓋模式
        UIs.OpenUI<UIDialog>(m_DialogData_List[tempIndex].DialogID, 0u, null, false);        
    }
    public void OnClick_BackgroundTextureExtend()
    {
        if (m_IsControllable == false)
        {
            return;
        }
        //判斷是否為第一次按下分享按鈕
        FirstTimeShareCheck();
        // The share button check runs before the state test, so the share button is refreshed even
        // when no extend follows; the background extends only from InsideUI.
        if (m_NowState == RecordState.InsideUI)
        {
            StartCoroutine(ExtendBackgroundTexture());
        }
    }
    /// <summary>
    /// 分享按鈕與分享獎勵提示的狀態管理
    /// </summary>
    public void FirstTimeShareCheck()
    {
        // The share button shows only when m_IOS_Submittal is false and role flag 750 is unset;
        // otherwise the button and the reward hint are both hidden.
        if(Singleton<Role>.Inst.m_IOS_Submittal == false && Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, 750) == false)
        {//開啟按鈕狀態
            m_Transform_ShareButton.gameObject.SetActive(true);        
            // The reward hint appears only while this chapter's shared flag is unset.
            if(Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, m_RecordData_List[m_NowChapterIndex].IsSharedFlag))
            {//已經分享過，不再提示獎勵
                m_Transform_ShareInfomation.gameObject.SetActive(false);
            }
            else
            {//第一次分享，提示附帶獎勵
                m_Transform_ShareInfomation.gameObject.SetActive(true);
                m_Label_ShareInfomation.text = Text.Get(2323);
            }
        }
        else
        {//關閉按鈕狀態
            m_Transform_ShareButton.gameObject.SetActive(false);
            m_Transform_ShareInfomation.gameObject.SetActive(false);
        }
    }
    public void OnClick_BackgroundTextureShrink()
    {
        if (m_IsControllable == false)
        {
            return;
        }
        // Shrinking starts only from FullScreen.
        if (m_NowState == RecordState.FullScreen)
        {
            StartCoroutine(ShrinkBackgroundTexture());
        }
    }
    IEnumerator ExtendBackgroundTexture()
    {
        // The panel is raised to depth 50 and sorting order 51 before the move, so the growing
        // background draws above the inner view.
        m_IsBackgroundTween = true;
        m_Panel_Background.depth        = 50;
        m_Panel_Background.sortingOrder = 51;
        // Over 0.25 s the background moves to (−3, 55) and scales from the inside view's 0.5 up to
        // full size.
        TweenPosition.Begin(m_Texture_Background.gameObject,0.25f, new Vector3(-3,55, 0));
        TweenScale.Begin(m_Texture_Background.gameObject, 0.25f, Vector3.one);
        yield return new WaitForSeconds(0.25f);
        // The full-screen controls appear only after the grow and fade in for another 0.25 s; the
        // state becomes FullScreen 0.5 s in all after the start.
        m_Transform_FullScreenController.gameObject.SetActive(true);
        TweenAlpha.Begin(m_Transform_FullScreenController.gameObject, 0.25f, 1.0f);
        yield return new WaitForSeconds(0.25f);
        m_NowState = RecordState.FullScreen;
        m_IsBackgroundTween = false;
    }
    IEnumerator ShrinkBackgroundTexture()
    {
        m_IsBackgroundTween = true;
        // The full-screen controls are hidden before the background shrinks back to (170, 35) at
        // half scale.
        m_Transform_FullScreenController.gameObject.SetActive(false);
        TweenPosition.Begin(m_Texture_Background.gameObject, 0.25f, new Vector3(170, 35, 0));
        TweenScale.Begin(m_Texture_Background.gameObject, 0.25f, new Vector3(0.5f, 0.5f, 0));
        yield return new WaitForSeconds(0.25f);
        // Depth 24 and order 20 are restored only after the shrink, so the background stays on top
        // while it moves.
        m_Panel_Background.depth        = 24;
        m_Panel_Background.sortingOrder = 20;
        m_NowState = RecordState.InsideUI;
        m_IsBackgroundTween = false;
    }
    #region 分享機制
    /// <summary>
    /// 點選分享機制按鈕Facebook按鈕之相關功能
    /// </summary>
    public void OnClick_ShareToFacebook()
    {
        if (m_IsControllable == false)
        {
            return;
        }
        // Ignored while animating; otherwise the share dialog shows at once or after a login.
        CheckFacebookLogin();
    }

    public void CheckFacebookLogin()
    {
        // Logged in already, the message dialog opens at once; otherwise FBs starts a login and
        // FacebookLoginResult decides.
        if (FB.IsLoggedIn)
        {
            m_Transform_ShareDialogController.gameObject.SetActive(true);            
        }
        else
        {
            Singleton<FBs>.Inst.Login(FacebookLoginResult);
        }
    }

    private void FacebookLoginResult(bool result)
    {
        // A failed login does nothing, and the dialog stays closed.
        if (result)
        {
            m_Transform_ShareDialogController.gameObject.SetActive(true);
        }
    }

    public void OnClick_ConfirmToShare()
    {
        //儲存輸入的訊息
        string customizedString = m_Input_CustomizedString.value;

        // IsNullOrEmpty is called as an extension, so a null input value is turned into an empty
        // string here.
        if (customizedString.IsNullOrEmpty())
        {
            customizedString = string.Empty;
        }
        //回歸預設值
        m_Transform_ShareDialogController.gameObject.SetActive(false);
        m_Input_CustomizedString.value = string.Empty;

        // The chapter goes out as a one-based ushort, e.g. index 0 becomes 1; the callback passed
        // is FBs' own ShareImageToFBResult.
        Singleton<FBs>.Inst.FBShareLink((ushort)(m_NowChapterIndex + 1), customizedString, Singleton<FBs>.Inst.ShareImageToFBResult);
    }

    public void OnClick_CancelToShare()
    {
        // Cancel closes the dialog and drops any typed message.
        m_Transform_ShareDialogController.gameObject.SetActive(false);
        m_Input_CustomizedString.value = string.Empty;
    }


    /// <summary>
    /// 當回憶對朋友發求圖片後便會開啟本函式，接收到成功請求為True，反之亦然
    /// </summary>
    public void ShareToFacebookResult(bool iIsSuccess)
    {
        if (iIsSuccess)
        {
            // The reward request is sent before the success message; ShareRewardCheck sends it
            // only for a chapter not shared before.
            ShareRewardCheck();
            //顯示跳出訊息，切記訊息內容不能用完成分享 因為不是所有按確定後的狀態都可綁定此事件
            UIs.AddCenterMessage(Text.Get(2326), false);
        }
        else
        {
            UIs.AddCenterMessage(Text.Get(2399), false);            
        }
        // The UIRecord instance fetched through UIs hides the waiting overlay and shows the
        // full-screen controls again, after both success and failure.
        UIs.GetUI<UIRecord>().m_Transform_ShareWaiting.gameObject.SetActive(false);
        UIs.GetUI<UIRecord>().m_Transform_FullScreenController.gameObject.SetActive(true);
    }
    public void ShareRewardCheck()
    {
        //是否已分享過該回憶 
        if (!Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, m_RecordData_List[m_NowChapterIndex].IsSharedFlag))
        {
            // Requests the share reward with protocol 32/1, only while the chapter's shared flag
            // is unset; the flag itself is not changed here.
            SendProtocol_32_1(m_RecordData_List[m_NowChapterIndex].ChapterID);
        }
    }
    #endregion


    public void OnClick_BackButton()
    {
        if (m_IsControllable == false)
        {
            return;
        }
        // Inside a chapter, the title is set to the localized text for the list view and the
        // scroll closes. From FullScreen neither branch runs, so the back button does nothing
        // there.
        if (m_NowState == RecordState.InsideUI)
        {
            m_Label_ChapterTitle.text = Text.Get(144);
            StartCoroutine(CloseScroll());
        }
        // A separate if, not else: it is false right after CloseScroll starts, because the state
        // changes only after that coroutine's tweens end.
        if (m_NowState == RecordState.OutsideUI)
        {
            ResetUI();
            UIs.CloseUI<UIRecord>();
        }
    }    
    void LoadFinish(UnityEngine.Object iObj)
    {
        // The loaded asset is instantiated, and the copy is read with BinaryAPI into the save pack
        // list, replacing the empty list.
        TextAsset file = (UnityEngine.Object.Instantiate(iObj) as TextAsset);
        m_SavePack_List = BinaryAPI.Binary2Data<RecordEditorData>(file);

    }
    private void SendProtocol_32_1(ushort iChapterID)
    {
        Packet pk = new Packet();
        // The packet carries only the chapter ID and goes out as main 32, sub 1 for the share
        // reward.
        pk.Add(iChapterID);
        ClientSocket.Send(32, 1, pk, true, true);
    }
    private void SendProtocol_32_2(ushort iChapterID)
    {
        Packet pk = new Packet();
        // Same layout as 32/1 but sub 2, the chapter request sent when an unlocked scroll or arrow
        // is clicked.
        pk.Add(iChapterID);
        ClientSocket.Send(32, 2, pk, true, true);
    }
}
