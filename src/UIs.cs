/*
 * Keeps a static registry of NGUI screens keyed by type-name strings, loads missing screens as
 * prefabs through RMS coroutines, and shows or hides them through their UIController. Open goes to
 * AfterLoadUI at once when the screen is registered, or after the LoadUI coroutine finishes.
 * AfterLoadUI keeps a back stack so that closing a screen with a previous one reshows the screen
 * beneath it. A capped list tracks non-static screens and destroys the oldest hidden, unqueued
 * ones at ten entries. Update opens deferred screens one at a time from a wait queue and, in town,
 * from a town queue and a push list. Atlas storage, message helpers and camera-effect helpers also
 * route through the single current instance.
 */
#define DEBUG_LEVEL_LOG
#define DEBUG_LEVEL_ERROR
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Holoville.HOTween;

public class UIs : MonoBehaviourEx
{
    /// <summary>
    /// Each value maps to one atlas field in SetAtlas and GetAtlas.
    /// </summary>
    public enum EAtlas : byte
    {
        Common = 0,
        Item,
        Npc,
        Skill,
        Achievement,
        Emoji,
        Title,
        warAtlas
    }

    /// <summary>
    /// Cap on entries in limitUINum before CheckAndAddToLimitUIList starts destroying hidden
    /// screens.
    /// </summary>
    private const byte MAX_UI_NUM = 10;

    public const float totalCount = 0f;
    public const float mainUICount = 8f;
    public const float battleUICount = 2f;
    /// <summary>
    /// Name of the screen last opened by Update from a queue. Update waits to open the next queued
    /// screen while this one is visible.
    /// </summary>
    public static string currentWaitUI = string.Empty;

    /// <summary>
    /// Deferred opens in any stage, opened one at a time as each waited screen is hidden.
    /// </summary>
    private static Queue<UIInfo> waitUIQueue = new Queue<UIInfo>();
    /// <summary>
    /// Deferred opens that Update only takes in the Town stage when no UIWaiting screen is visible.
    /// </summary>
    private static Queue<UIInfo> townUIQueue = new Queue<UIInfo>();
    /// <summary>
    /// Update reopens the last entry in town until ClosePushUI removes it.
    /// </summary>
    private static List<UIInfo> pushUIList = new List<UIInfo>();
    /// <summary>
    /// Back stack of screens with havePrevious. The top is the shown one, and closing it reshows
    /// the entry below with its stored parameters.
    /// </summary>
    private static Stack<UIInfo> prevUIStack = new Stack<UIInfo>();
    /// <summary>
    /// A name gets a key only after its prefab loaded and carried a matching controller, so a
    /// missing key means not loaded.
    /// </summary>
    private static Dictionary<string, UIController> uiDictionary = new Dictionary<string, UIController>();
    private static UIInfo uiInfo;

    public static int prevUIStackNum { get { return prevUIStack.Count; } }

    public static UIs current;
    public Camera m_Camera;
    public UILightController m_UILightController;

    public static UIFont battleNumber;
    UIAtlas commonAtlas;
    UIAtlas itemAtlas;
    UIAtlas npcAtlas;
    UIAtlas skillAtlas;
    UIAtlas achieveAtlas;
    UIAtlas emojiAtlas;
    UIAtlas titleAtlas;
    UIAtlas warAtlas;

    /// <summary>
    /// Computed once and cached: UIRoot manual width over screen width, so a manual width of 1280
    /// on a 1920 screen gives about 0.667. With no UIRoot yet it caches 1. The -1 in uiScale marks
    /// not yet computed.
    /// </summary>
    public static float scale
    {
        get
        {
            if (uiScale < 0)
            {
                float root;
                if (UIRoot.list.Count > 0)
                    root = UIRoot.list[0].manualWidth;
                else
                    root = Screen.width;

                float screen = Screen.width;
                uiScale = root / screen;
            }
            return uiScale;
        }
    }
    private static float uiScale = -1;
    /// <summary>
    /// Non-static screens counted against MAX_UI_NUM, in open-time order after each sort.
    /// </summary>
    static List<UIInfo> limitUINum = new List<UIInfo>();

    /// <summary>
    /// Screen width relative to 1024, so a 2048-wide screen gives 2. It is fixed when the instance
    /// is created.
    /// </summary>
    readonly float screenScale = (float)Screen.width / (float)1024;

    void Awake()
    {
        // The static helpers work through this one instance, and DontDestroyOnLoad keeps the
        // registry's objects across scene changes.
        current = this;
        m_UILightController = Extension.GetComponent<UILightController>(this, "UILight");
        DontDestroyOnLoad(gameObject);
        m_NotoSansHantFont = Resources.Load("Font/NotoSansHant-Medium") as Font;
        m_IsUseGUI = false;
        m_ZalvoRaUse = false;
    }

    void Update()
    {
        #region 讀取並播放
        if (Input.touchCount > 0)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                if (Input.GetTouch(i).phase == TouchPhase.Began)
                {
                }
            }
        }
        else if (Input.GetMouseButtonDown(0)) { }

        // When the waited screen is not visible, the wait queue has priority. Both town branches
        // can run in the same frame, and then the push entry overwrites currentWaitUI. Push
        // entries are not removed here, so one is reopened whenever the waited screen is hidden,
        // until ClosePushUI takes it off.
        if (!Visible(currentWaitUI))
        {
            currentWaitUI = string.Empty;
            if (waitUIQueue.Count > 0)
            {
                var uiInfo = waitUIQueue.Dequeue();
                currentWaitUI = uiInfo.name;
                Open(uiInfo.name, uiInfo.paramList);
            }
            else if (!Visible<UIWaiting>())
            {
                if (Singleton<Stage>.Inst.kind == EStage.Town && townUIQueue.Count > 0)
                {
                    uiInfo = townUIQueue.Dequeue();
                    currentWaitUI = uiInfo.name;
                    Open(uiInfo.name, uiInfo.paramList);
                }
                if (Singleton<Stage>.Inst.kind == EStage.Town && pushUIList.Count > 0)
                {
                    var info = pushUIList[pushUIList.Count - 1];
                    currentWaitUI = info.name;
                    Open(info.name, info.paramList);
                }
            }
        }

        #endregion
    }

    #region Atlas

    public static void SetAtlas(EAtlas kind, UIAtlas atlas)
    {
        switch (kind)
        {
            case EAtlas.Common: current.commonAtlas = atlas; break;
            case EAtlas.Item: current.itemAtlas = atlas; break;
            case EAtlas.Npc: current.npcAtlas = atlas; break;
            case EAtlas.Skill: current.skillAtlas = atlas; break;
            case EAtlas.Title: current.titleAtlas = atlas; break;
            case EAtlas.Achievement: current.achieveAtlas = atlas; break;
            case EAtlas.Emoji: current.emojiAtlas = atlas; break;
            case EAtlas.warAtlas: current.warAtlas = atlas; break;
        }
    }

    /// <summary>
    /// Returns null before Awake has set current, or for a kind with no case.
    /// </summary>
    public static UIAtlas GetAtlas(EAtlas kind)
    {
        if (!current) return null;

        switch (kind)
        {
            case EAtlas.Common: return current.commonAtlas;
            case EAtlas.Item: return current.itemAtlas;
            case EAtlas.Npc: return current.npcAtlas;
            case EAtlas.Skill: return current.skillAtlas;
            case EAtlas.Title: return current.titleAtlas;
            case EAtlas.Achievement: return current.achieveAtlas;
            case EAtlas.Emoji: return current.emojiAtlas;
            case EAtlas.warAtlas: return current.warAtlas;
        }
        return null;
    }

    #endregion

    #region GetUI

    /// <summary>
    /// Looks up the name typeof(T).ToString() gives and returns default(T) when that screen is not
    /// loaded.
    /// </summary>
    public static T GetUI<T>()
    {
        UIController uiController = GetUI(typeof(T).ToString());
        if (uiController != null)
        {
            return (T)Convert.ChangeType(uiController, typeof(T));
        }

        return default(T);
    }

    public static UIController GetUIByType(Type iType)
    {
        return GetUI(iType.ToString());
    }

    public static UIController GetUIByName(string uiName)
    {
        return GetUI(uiName);
    }

    private static UIController GetUI(string uiName)
    {
        return uiDictionary.ContainsKey(uiName) ? uiDictionary[uiName] : null;
    }



    #endregion

    #region Visible

    public static bool Visible<T>()
    {
        return Visible(typeof(T).ToString());
    }

    /// <summary>
    /// Reads activeSelf, so a screen that is not loaded counts as hidden, and the active state of
    /// parents is not considered.
    /// </summary>
    public static bool Visible(string uiName)
    {
        return uiDictionary.ContainsKey(uiName) ? uiDictionary[uiName].gameObject.activeSelf : false;
    }

    #endregion

    public static bool IsAlreadyInStack(Type iType)
    {
        return IsAlreadyInStack(iType.ToString());
    }

    public static bool IsAlreadyInStack(string uiName)
    {
        // The probe carries null parameters because UIInfo equality compares names only.
        return prevUIStack.Contains(new UIInfo(uiName, null));
    }

    public static bool HasUIInLoading()
    {
        return onLoadingUIList.Count > 0;
    }

    #region OpenUI

    public static void OpenUI(Type iType, params object[] iParamList)
    {
        Open(iType.ToString(), iParamList);
    }

    public static void OpenUI<T>(params object[] paramList)
    {
        Open(typeof(T).ToString(), paramList);
    }

    /// <summary>
    /// Names whose load coroutine is running. It stops a second load of the same screen from
    /// starting.
    /// </summary>
    static List<string> onLoadingUIList = new List<string>();

    private static void Open(string uiName, object[] paramList)
    {
        D.Log("Open " + uiName);

        // During a link open that is unlocked, the first screen other than UIWaiting becomes the
        // link target and locks further targets.
        if (Singleton<UILink>.Inst.UILinkOpening && Singleton<UILink>.Inst.UnLock && uiName != "UIWaiting")
        {
            Singleton<UILink>.Inst.UnLock = false;
            Singleton<UILink>.Inst.EUIName = uiName;
        }

        if (!uiDictionary.ContainsKey(uiName))
        {
            // An Open for a screen still loading is dropped along with its parameters.
            if (onLoadingUIList.Exists(delegate (string Item) { return Item == uiName; }))
                return;

            onLoadingUIList.Add(uiName);
            Action<string, object[]> endLoad = AfterLoadUI;
            CoroutineMgr.StartCoroutineEx(LoadUI(uiName, paramList, endLoad));
            // Returning here leaves the UILink flag to be cleared by the loading coroutine once
            // its load has ended.
            return;
        }
        else
        {
            AfterLoadUI(uiName, paramList);
        }

        // Only the already-loaded path clears the link flag here.
        if (Singleton<UILink>.Inst.UILinkOpening && Singleton<UILink>.Inst.EUIName == uiName)
            Singleton<UILink>.Inst.UILinkOpening = false;
    }

    static float uiInteractToTrue = 0.02f;

    private static void AfterLoadUI(string uiName, object[] paramList)
    {
        // Expects the name to be registered. Both callers check the dictionary first.
        UIController uiController = uiDictionary[uiName];

        // A rejected open of a non-static screen is still listed for eviction.
        if (!uiController.CanOpenUI(paramList))
        {
            if (!uiController.isStaticInScene)
            {// UI 開啟資訊存放
                if (!limitUINum.Exists(delegate (UIInfo Item) { return Item.name == uiName; }))
                {// 沒有更動到 UI 初始開啟時間 但是有存 UI opened Info 讓最後才打開的 UI 能夠清掉
                    // DateTime.MinValue sorts before every real open time, so this screen is the
                    // first candidate to be destroyed. This add skips the cap check.
                    uiController.openTime = DateTime.MinValue;
                    limitUINum.Add(new UIInfo(uiName, paramList));
                }
            }
            return;
        }

        // If the top entry is this same controller, it returns without showing or pushing again.
        // Otherwise the previous top is hidden before the new entry is pushed.
        if (uiController.havePrevious)
        {
            if (prevUIStack.Count > 0)
            {
                UIController preController = GetUI(prevUIStack.Peek().name);

                if (preController)
                {
                    if (preController == uiController)
                    {
                        return;
                    }

                    preController.SetVisible(false, false, new object[] { });
                }
            }

            prevUIStack.Push(new UIInfo(uiName, paramList));
        }

        uiController.SetVisible(true, false, paramList);

        // Registration follows SetVisible, so the eviction scan sees this screen as active and
        // cannot destroy it.
        CheckAndAddToLimitUIList(new UIInfo(uiName, paramList));
    }

    private static void CheckAndAddToLimitUIList(UIInfo iUIInfo)
    {
        // Only screens not yet listed are added. At the cap, the list is sorted oldest-first and
        // scanned.
        UIController uiController = uiDictionary[iUIInfo.name];

        if (!uiController.isStaticInScene)
        {// UI 開啟資訊存放
            if (!limitUINum.Exists(delegate (UIInfo Item) { return Item.name == iUIInfo.name; }))
            {// 沒有更動到 UI 初始開啟時間 但是有存 UI opened Info 讓最後才打開的 UI 能夠清掉
                bool continueRemove = true;
                while (continueRemove)
                {
                    continueRemove = false;
                    if (limitUINum.Count >= MAX_UI_NUM)
                    {
                        // Sorts ascending by openTime, so the oldest screens are checked first.
                        limitUINum.Sort(delegate (UIInfo x, UIInfo y) { return uiDictionary[x.name].openTime.CompareTo(uiDictionary[y.name].openTime); });

                        for (int i = 0; i < limitUINum.Count; ++i)
                        {
                            // Entries whose name is on the back stack, a queue or the push list
                            // are kept, since they may be reshown or reopened. Contains matches by
                            // name.
                            if (prevUIStack.Contains(limitUINum[i]))
                                continue;

                            if (waitUIQueue.Contains(limitUINum[i]))
                                continue;

                            if (townUIQueue.Contains(limitUINum[i]))
                                continue;

                            if (pushUIList.Contains(limitUINum[i]))
                                continue;

                            var ui = uiDictionary[limitUINum[i].name];
                            if (ui.gameObject.activeSelf)// 若使用時機於當下畫面上顯示, 則取下個 UI 關閉
                                continue;

                            // The dictionary key goes at once, so a later Open loads a fresh
                            // prefab. For example, ten listed screens with the oldest hidden and
                            // unqueued drop to nine, the loop rechecks, 9 is below 10, and the new
                            // entry makes ten. If every entry is protected, nothing is destroyed
                            // and the list grows past ten.
                            Destroy(ui.gameObject);

                            uiDictionary.Remove(limitUINum[i].name);
                            limitUINum.RemoveAt(i);
                            continueRemove = true;

                            break;//foreach 保護就 break 跑出回圈
                        }
                    }
                }

                limitUINum.Add(iUIInfo);
            }
        }
    }

    #endregion

    #region ClearUIStack

    public static void ClearUIStack(Type iType)
    {
        ClearUIStack(iType.ToString());
    }

    public static void AddUIStack(Type iType)
    {
        // Pushes a name with null parameters and shows nothing. Closing the screen above it later
        // reshows this one with null parameters.
        prevUIStack.Push(new UIInfo(iType.ToString(), null));
    }

    /// <summary>
    /// An empty name clears the whole stack. Otherwise it pops down to and including the topmost
    /// entry with that name. For example, bottom-to-top [A, B, C] with "B" leaves [A]. If the name
    /// is absent, the popped entries are pushed back so the order is unchanged.
    /// </summary>
    public static void ClearUIStack(string uiName = "")
    {
        if (String.IsNullOrEmpty(uiName))
        {
            prevUIStack.Clear();
        }
        else
        {
            Stack<UIInfo> tempStack = new Stack<UIInfo>();
            bool isHasStack = false;
            while (prevUIStack.Count > 0)
            {
                UIInfo uiInfo = prevUIStack.Pop();
                tempStack.Push(uiInfo);
                if (string.Equals(uiInfo.name, uiName))
                {
                    isHasStack = true;
                    break;
                }
            }

            if (!isHasStack)
            {
                while (tempStack.Count > 0)
                {
                    prevUIStack.Push(tempStack.Pop());
                }
            }
        }
    }

    public static void CloseAll()
    {
        // Hides through SetVisible directly, so nothing is reshown from the stack. UIMessage stays
        // up. The town queue and push list are untouched, so Update can still reopen their screens
        // in town.
        ClearUIStack(string.Empty);
        ClearWaitUI();
        foreach (string uiName in uiDictionary.Keys)
        {
            if (!uiDictionary[uiName].isVisible) continue;
            if (uiName.Equals(typeof(UIMessage).ToString())) continue;
            uiDictionary[uiName].SetVisible(false, false, null);
        }
    }
    #endregion

    #region CloseUI

    public static void CloseUI(Type iType, params object[] iParamList)
    {
        // Also removes the screen from the push list, but only when it is the last entry.
        Close(iType.ToString(), iParamList);
        ClosePushUI(iType);
    }

    public static void CloseUI<T>(params object[] paramList)
    {
        Close(typeof(T).ToString(), paramList);
        ClosePushUI<T>();
    }

    private static void Close(string uiName, object[] paramList)
    {
        D.Log("Close " + uiName);

        if (!uiDictionary.ContainsKey(uiName)) return;

        UIController uiController = uiDictionary[uiName];

        // Pops only when this screen is the top. Closing A under [A, B] pops nothing but still
        // reshows B below.
        if (uiController.havePrevious && prevUIStack.Count > 0)
        {
            if (string.Equals(prevUIStack.Peek().name, uiName))
            {
                prevUIStack.Pop();
            }
        }

        uiDictionary[uiName].SetVisible(false, false, paramList);

        // Reshows the new top with the parameters stored when it was opened.
        if (uiController.havePrevious && prevUIStack.Count > 0)
        {
            var preController = GetUI(prevUIStack.Peek().name);
            if (preController)
                preController.SetVisible(true, true, prevUIStack.Peek().paramList);
        }
    }
    #endregion

    #region UI Mask

    /// <summary>
    /// Sets the visible ui transparent.
    /// </summary>
    /// <param name="alpha">0 ~ 1.</param>
    public static string[] SetAllVisibleUITransparent(float alpha, string[] exception = null)
    {
        // Returns the names whose root UIPanel alpha was changed, so SetAllAlphaOpaque can restore
        // exactly those. Excepted screens and screens without a root UIPanel are left out.
        List<string> collosionList = new List<string>();

        foreach (string uiName in uiDictionary.Keys)
        {
            if (uiDictionary[uiName].isVisible)
            {
                if (exception != null)
                {
                    var checkException = false;
                    foreach (string exUiName in exception)
                    {
                        if (string.Equals(uiName, exUiName))
                        {
                            checkException = true;
                            break;
                        }
                    }
                    if (checkException)
                    {
                        continue;
                    }
                }
                var panel = uiDictionary[uiName].gameObject.GetComponent<UIPanel>();
                if (panel)
                {
                    collosionList.Add(uiName);
                    panel.alpha = alpha;
                }
            }
        }

        return collosionList.ToArray();
    }

    public static void SetAllAlphaOpaque(string[] nameAy = null)
    {
        // A null or empty array restores alpha 1 on every visible screen instead of only the
        // listed ones.
        if (nameAy != null && nameAy.Length > 0)
        {
            foreach (string uiName in nameAy)
            {
                if (uiDictionary.ContainsKey(uiName))
                {
                    var panel = uiDictionary[uiName].gameObject.GetComponent<UIPanel>();
                    if (panel)
                    {
                        panel.alpha = 1;
                    }
                }
            }
        }
        else
        {
            foreach (string uiName in uiDictionary.Keys)
            {
                if (uiDictionary[uiName].isVisible)
                {
                    var panel = uiDictionary[uiName].gameObject.GetComponent<UIPanel>();
                    if (panel)
                    {
                        panel.alpha = 1;
                    }
                }
            }
        }
    }

    #endregion

    /// <summary>
    /// check visible ui
    /// </summary>
    /// <returns></returns>
    public static bool CheckHaveOpenUI(string[] exception = null)
    {
        // Returns true at the first visible screen not in the exception list. With no list, any
        // visible screen counts.
        bool checkException = false;
        foreach (string uiName in uiDictionary.Keys)
        {
            if (uiDictionary[uiName].isVisible)
            {
                if (exception == null)
                    return true;
                else
                {
                    checkException = false;
                    foreach (string exUiName in exception)
                    {
                        if (string.Equals(uiName, exUiName))
                        {
                            checkException = true;
                        }
                    }
                    if (!checkException)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    public static bool CheckHaveWaitUI()
    {
        // Looks only at the back stack, not at the wait or town queues.
        return prevUIStack.Count > 0;
    }

    #region Load UI
    private static IEnumerator LoadUI<T>(bool fromLocal = false)
    {
        // Loads and registers the screen without opening it.
        return LoadUI(typeof(T).ToString(), fromLocal);
    }

    private static IEnumerator LoadUI(string uiName, object[] paramList, Action<string, object[]> endLoad)
    {
        D.Log("-----------------" + uiName + "-------------");

        // The loading mark is removed whatever the result. The screen opens only if it got
        // registered, and then the UILink target is released.
        yield return LoadUI(uiName, false);

        onLoadingUIList.Remove(uiName);
        if (endLoad != null && uiDictionary.ContainsKey(uiName))
        {
            endLoad(uiName, paramList);
        }
        if (Singleton<UILink>.Inst.UILinkOpening && Singleton<UILink>.Inst.EUIName == uiName)
            Singleton<UILink>.Inst.UILinkOpening = false;
    }

    /// <summary>
    /// Downloads from process.
    /// </summary>
    /// <returns>The UI.</returns>
    /// <param name="fromLocal">If set to <c>true</c> from local.</param>
    private static IEnumerator LoadUI(string uiName, bool fromLocal = false)
    {
        D.Log("-----------------" + uiName + "-------------");
        // Without a UIRoot there is no parent, so nothing loads and loadedCount is not
        // incremented.
        if (UIRoot.list.Count <= 0)
            yield break;

        RMSUnityObject tempObject = new RMSUnityObject();

        // Drops the first two characters and adds the prefix, so "UIFrame" becomes "UI_Frame".
        string prefabName = "UI_" + uiName.Remove(0, 2);


        if (fromLocal)
        {
            tempObject.data = Resources.Load("LocalUI/" + prefabName);
        }
        else
        {
            // Waits for RMS to fill tempObject.data. A local load reads Resources under LocalUI
            // instead.
            yield return CoroutineMgr.StartCoroutineEx(RMS.LoadEx<GameObject>(prefabName, tempObject)).coroutine;
        }

        // Counted for every attempt that got this far, including ones that find no resource.
        loadedCount++;

        if (tempObject.data != null)
        {
            GameObject uiObject = Instantiate(tempObject.data) as GameObject;
            if (uiObject != null)
            {
                uiObject.name = uiName;
                // Parents under a child named UICamera of the first UIRoot when one exists, and
                // otherwise under the root itself.
                if (Extension.FindChild(UIRoot.list[0], "UICamera") != null) // 主選單 UI。
                {
                    uiObject.transform.parent = Extension.FindChild(UIRoot.list[0], "UICamera");
                }
                else
                {
                    uiObject.transform.parent = UIRoot.list[0].transform;
                }

                // Registers only when the prefab carries a component whose type name equals
                // uiName.
                UIController uiController = uiObject.GetComponent(uiName) as UIController;
                if (uiController != null)
                {
                    uiController.CompleteLoad(!fromLocal);
                    uiDictionary.Add(uiName, uiController);
                    // A failed load leaves the name to the loading coroutine, which drops it so
                    // that a later Open loads the screen again.
                    onLoadingUIList.Remove(uiName);
                }
            }
            else
            {
                D.LogWarning(uiName + " Instantiate Fail !!");
            }
        }
        else
        {
            D.LogWarning(uiName + " Resource Not Found !!");
        }
    }

    private static IEnumerator LoadAtlasTexture(string AtlasName, bool fromLocal = false)
    {
        // Only checks that the asset was found. Nothing is stored here.
        if (UIRoot.list.Count <= 0)
            yield break;

        RMSUnityObject tempObject = new RMSUnityObject();

        string prefabName = AtlasName;


        if (fromLocal)
        {
            tempObject.data = Resources.Load("LocalUI/" + prefabName);
        }
        else
        {
            yield return CoroutineMgr.StartCoroutineEx(RMS.LoadEx<GameObject>(prefabName, tempObject)).coroutine;
        }

        if (tempObject.data == null)
        {
            D.LogWarning(AtlasName + " Resource Not Found !!");
        }
    }
    #endregion

    #region Message

    /// <summary>
    /// Centers the message.
    /// </summary>
    public static void AddCenterMessage(string iStr, bool iIsSelf = false)
    {
        // Does nothing while UIMessage is not loaded. The same holds for the other message and
        // camera-effect helpers.
        UIMessage uiMessage = GetUI<UIMessage>();
        if (uiMessage != null)
        {
            if (iIsSelf)
            {
                uiMessage.SelfCenterStr = iStr;
            }
            else
            {
                uiMessage.CenterStr = iStr;
            }
        }
    }

    /// <summary>
    /// Adds the top message.
    /// </summary>
    public static void AddTopSysMessage(string iStr, UIMessage.ETopMsgType iType = UIMessage.ETopMsgType.System)
    {
        UIMessage uiMessage = GetUI<UIMessage>();
        if (uiMessage != null)
        {
            uiMessage.ShowTopSysMessage(iStr, iType);
        }
    }

    public static void AddDanMu(string iStr)
    {
        UIMessage uiMessage = GetUI<UIMessage>();
        if (uiMessage != null)
        {
            uiMessage.AddDanMu(iStr);
        }
    }

    class ItemMessage
    {
        public string title;
        public RewardData[] rewards;

        public ItemMessage(string title, RewardData[] rewards)
        {
            this.title = title;
            this.rewards = rewards;
        }
    }
    #endregion

    #region 活動專用
    private static bool IsInActivity()
    {
        if (Visible("UIActivity_Feast") || Visible("UIActivity_OOXX"))
        {
            return true;
        }
        return false;
    }
    #endregion

    #region UICameraEffects

    public static void ShowFullScreenEmit(Color color, float duration,
      EaseType frontEase = EaseType.Linear, EaseType backEase = EaseType.Linear)
    {
        UICameraEffect effects = GetUI<UICameraEffect>();
        if (effects != null)
        {
            effects.StartEmitColor(color, duration, frontEase, backEase);
        }
    }

    public static void ShowFullScreenColor(Color color, float duration,
      EaseType frontEase = EaseType.Linear, EaseType backEase = EaseType.Linear)
    {
        UICameraEffect effects = GetUI<UICameraEffect>();
        if (effects != null)
        {
            effects.StartColor(color, duration, frontEase, backEase);
        }
    }

    #endregion

    #region PushUI
    /// <summary>
    /// Equality compares names only, so Contains on the stack, queues and lists matches an entry
    /// with the same name whatever its parameters.
    /// </summary>
    public struct UIInfo : IEquatable<UIs.UIInfo>
    {
        public string name;
        public object[] paramList;
        public UIInfo(string name, object[] paramList)
        {
            this.name = name;
            this.paramList = paramList;
        }

        public bool Equals(UIs.UIInfo iOther)
        {
            return name.Equals(iOther.name);
        }
    }

    public static void OpenPushUI<T>(params object[] paramList)
    {
        // Appended last. Update reopens only the last entry.
        pushUIList.Add(new UIInfo(typeof(T).ToString(), paramList));
    }

    public static void ClosePushUI(Type iType)
    {
        // Only the last entry is checked, so an earlier entry with the same name stays.
        if (pushUIList.Count > 0)
            if (pushUIList[pushUIList.Count - 1].name == iType.ToString())
                pushUIList.RemoveAt(pushUIList.Count - 1);

    }

    public static void ClosePushUI<T>(params object[] paramList)
    {
        if (pushUIList.Count > 0)
            if (pushUIList[pushUIList.Count - 1].name == typeof(T).ToString())
                pushUIList.RemoveAt(pushUIList.Count - 1);
    }
    #endregion

    #region WaitUI

    public static void OpenTownUI<T>(params object[] paramList)
    {
        // Waits until Update sees the Town stage, no visible UIWaiting and no visible waited
        // screen.
        townUIQueue.Enqueue(new UIInfo(typeof(T).ToString(), paramList));
    }
    public static void OpenWaitUI<T>(params object[] paramList)
    {
        waitUIQueue.Enqueue(new UIInfo(typeof(T).ToString(), paramList));
    }

    public static void ClearWaitUI()
    {
        // The town queue and push list are kept.
        waitUIQueue.Clear();

        currentWaitUI = string.Empty;
    }
    #endregion

    #region Load

    public static float loadProgress { get { return loadedCount / totalCount; } }

    public static float loadedCount = 0;

    /// <summary>
    /// Downloaded screens are unloaded first so the reload starts clean. Atlas loads run in
    /// parallel under RMS locks, only the "tumb" atlas is awaited, and the HUD and frame loads
    /// start without waiting.
    /// </summary>
    public static IEnumerator StartLoad()
    {
        loadedCount = 0;

        //全場景共用Atlas
        UnloadDownloadUI();
        for (int i = 0; i < Consts.NGUIAtlasName.Length; i++)
        {
            RMS.AddRMSLock(Consts.NGUIAtlasName[i]);
            CoroutineMgr.StartCoroutineEx(LoadAtlasTexture(Consts.NGUIAtlasName[i]));
        }

        RMS.AddRMSLock("NotoSansHant");
        CoroutineMgr.StartCoroutineEx(LoadAtlasTexture("NotoSansHant", true));

        RMS.AddRMSLock("tumb");
        yield return CoroutineMgr.StartCoroutineEx(LoadAtlasTexture("tumb")).coroutine;

        CoroutineMgr.StartCoroutineEx(LoadUI<UIHUD>());
        CoroutineMgr.StartCoroutineEx(LoadUI<UIFrame>());


        // With totalCount at zero, this loop exits at once.
        while (loadedCount < totalCount)
            yield return null;
    }

    public static void LoadLocalUI()
    {
        //順序非常重要!!!
        CoroutineMgr.StartCoroutineEx(LoadUI<UIWaiting>(true));
        CoroutineMgr.StartCoroutineEx(LoadUI<UICheckBox>(true));
        CoroutineMgr.StartCoroutineEx(LoadUI<UILogin>(true));
        CoroutineMgr.StartCoroutineEx(LoadUI<UIDLAssetsBundle>(true));
        CoroutineMgr.StartCoroutineEx(LoadUI<UIDLBox>(true));
    }

    #endregion

    public static void UnloadDownloadUI()
    {
        // Keys are copied first because removing entries while enumerating the dictionary would
        // throw.
        string[] uiNames = new string[uiDictionary.Count];

        uiDictionary.Keys.CopyTo(uiNames, 0);

        for (int i = 0; i < uiNames.Length; ++i)
        {
            UIController tempController;
            if (!uiDictionary.TryGetValue(uiNames[i], out tempController))
                continue;

            // Only screens with isDownload are destroyed, and each is also dropped from
            // limitUINum. Names left on the stack or in queues are loaded again by a later Open.
            if (!tempController.isDownload)
                continue;

            Destroy(tempController.gameObject);
            uiDictionary.Remove(uiNames[i]);

            string removedName = uiNames[i];
            limitUINum.RemoveAll(delegate (UIInfo Item) { return Item.name == removedName; });
        }
    }

    public static void FreeUI(Type iType)
    {
        FreeUI(iType.ToString());
    }

    public static void FreeUI<T>()
    {
        FreeUI(typeof(T).ToString());
    }

    public static void FreeUI(string uiNames)
    {
        // An unknown name does nothing. limitUINum holds at most one entry per name, so removing
        // the first match is enough.
        if (uiDictionary.ContainsKey(uiNames))
        {
            UIController tempController;
            uiDictionary.TryGetValue(uiNames, out tempController);

            Destroy(tempController.gameObject);
            uiDictionary.Remove(uiNames);

            for (int i = 0; i < limitUINum.Count; ++i)
            {
                if (limitUINum[i].name == uiNames)
                {
                    limitUINum.RemoveAt(i);
                    break;
                }
            }
        }
        else
        {
            return;
        }
    }

    public void OpenPropsHint(GameObject iObj, int iItemID)
    {
        // Each hint type closes its open hint first and reopens it with the new object and item.
        // If a screen has havePrevious and sits on top of the stack, the close pops it, so
        // AfterLoadUI does not return early. A lucky bag closes all three hints. Other types do
        // nothing.
        switch (ItemUtil.GetPropsType(iItemID))
        {
            case EPropsHintType.LuckyBag:
                CloseUI<UIPropsEquip>();
                CloseUI<UIPropsItem>();
                CloseUI<UIPropsFudai>();
                OpenUI<UIPropsFudai>(false, iObj, iItemID);
                break;
            case EPropsHintType.Equip:
                CloseUI<UIPropsEquip>();
                OpenUI<UIPropsEquip>(iObj, iItemID);
                break;
            case EPropsHintType.Item:
                CloseUI<UIPropsItem>();
                OpenUI<UIPropsItem>(iObj, iItemID);
                break;
        }
    }

    public Font m_NotoSansHantFont;
    public bool m_IsUseGUI = false;
    public bool m_ZalvoRaUse = false;
}
