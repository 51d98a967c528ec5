#define DEBUG_LEVEL_LOG
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public class MTenshaDanData : Singleton<MTenshaDanData>
{
    //伝説の太鼓ItemId
    public const int m_ItmeId = 33057;
    //一天最多可以領幾個伝説の太鼓道具
    public const int m_MaxCnaReceivebyDay = 100;
    //太鼓時間
    public DateTime m_ServerSurplusTime;
    //是否找路
    private bool m_FindRoad = false;

    public bool FindRoad { get { return m_FindRoad; } set { m_FindRoad = value; } }

    //龍神三寶
    public uint[] TopThreeIds = new uint[] { 2370, 2371, 2372, 2373, 2374, 2375 };
    //彈幕顯示的次數
    private uint Count = 0;

    //剩餘時間
    public DateTime m_ExcessTime = Role.Inst.serverDateTime.AddDays(-1);

    //玩家可以領幾個(用Int 是為了避免負數)
    public int CanReceivebyDay { get { { return m_MaxCnaReceivebyDay - m_HaveReceivedDanCount; } } }

    //玩家已領取道具次數
    public ushort m_HaveReceivedDanCount = 0;
    //是否已播放過敲鼓音效
    public bool m_HavePlayedDrum = false;

    public byte m_GetDanTipCount = 0;//領取次數(次數大於零打太鼓)
    public float m_BoradTime = 0;//保留時間(超過伝説の大太鼓時間要隱藏的時候要用到用來記錄發彈幕和系統訊息的時間)
    public byte m_UseCount = 0;//使用次數

    public List<ReceiveDanData> m_ListReciveDanData = new List<ReceiveDanData>();  //存放伝説の太鼓领取的人資料
    public List<string> m_ListSaveDanme = new List<string>(); //存放彈幕資料
    public List<CoroutineMgr.CoroutineEx> m_ListPlayIenrator = new List<CoroutineMgr.CoroutineEx>(); //存放彈幕Coroutine

    //戰鬥開始發彈幕
    private string m__CurrentContent = string.Empty;

    //伝説の大太鼓物件
    public GameObject m_GbjDrum;
    //伝説の大太鼓模型
    public ModelController m_Model;
    public int m_CanUseCount;

    public struct FanDanSave {
        public uint m_Id;                   //玩家Id
        public string m_Name;               //玩家Name
        public DateTime m_Time;             //領取時間
        public ushort m_Lv;                 //玩家等級
        public byte m_Icon;                 //玩家頭像

        public void SetData(FanDanSave iSave) {
            m_Id = iSave.m_Id;
            m_Name = iSave.m_Name;
            m_Time = iSave.m_Time;
            m_Lv = iSave.m_Lv;
            m_Icon = iSave.m_Icon;
        }
    }

    //伝説の太鼓领取人資料
    public class ReceiveDanData : IDisposable, IComparable<ReceiveDanData> {

        public int m_Index = 0;
        public uint m_Id;                   //玩家Id
        public string m_Name = String.Empty;//玩家Name
        public ushort m_Lv;                 //玩家等級
        public byte m_Icon;                 //玩家頭像 
        public byte m_ItemCount;            //玩家領取的道具數量
        public DateTime m_DateTime;         //到期時間

        public ReceiveDanData(int iIndex, uint iId, ushort iLv,byte iIcon, string iName , byte iItemCount, DateTime iTime) {
            m_Index = iIndex;
            m_Id = iId;
            m_Lv = iLv;
            m_Icon = iIcon;
            m_Name = iName;
            m_ItemCount = iItemCount;
            m_DateTime = iTime;
        }

        public void Dispose() {
            GC.SuppressFinalize(this);
        }

        public int CompareTo(ReceiveDanData iother) {
            if (m_DateTime > iother.m_DateTime) {
                return 1;
            } else if (m_DateTime < iother.m_DateTime) {
                return -1;
            } else if (m_Index > iother.m_Index) {
                return 1;
            }
            return -1;
        }

        /// <summary>如果為True示說現在時間比結束時間大，表示時間到了</summary>
        public bool MinusTime() {
            if ((m_DateTime - Role.Inst.serverDateTime).TotalSeconds > 1) {
                return false;
            }
            D.Log("時間到了我的道具數量是" + m_ItemCount);
            return true;
        }

    }
    //太鼓資料排序
    public ReceiveDanData[] SortReceiveData(ReceiveDanData[] iDatas) {
        int _Index = 0;
        ReceiveDanData _Temp;
        for (int i = 0; i < iDatas.Length - 1; i++) {
            _Index = i;
            for (int j = i + 1; j < iDatas.Length; j++) {
                if (iDatas[j].m_Index < iDatas[_Index].m_Index) {
                    _Index = j;
                }
            }
            _Temp = iDatas[_Index];
            iDatas[_Index] = iDatas[i];
            iDatas[i] = _Temp;
        }
        return iDatas;
    }

    //剛登入發送送太鼓領取資料
    public void InitData(bool iLogin) {
        //發送太鼓領取資料
        if (iLogin) {
            ClientSocket.Send((byte)EMsgCmdMain.Taiko, (byte)EMsgCmdSub.GetReceiveDanData, true, true);
        } else if (!iLogin && UIs.GetUI<UITenshaDan>() && UIs.Visible<UITenshaDan>()) {
            ClientSocket.Send((byte)EMsgCmdMain.Taiko, (byte)EMsgCmdSub.GetReceiveDanData, true, true);
        }

        ClientSocket.Send((byte)EMsgCmdMain.Taiko, (byte)EMsgCmdSub.GetUseDanPlayerData, false, true);//是否有人正在使用太鼓

        m_GetDanTipCount = 0;
        m_HavePlayedDrum = false;

        UITenshaDan _UITenshaDan = UIs.GetUI<UITenshaDan>();
        if (_UITenshaDan != null && _UITenshaDan.m_InputThankyou.value != string.Empty) {
            _UITenshaDan.m_InputThankyou.value = string.Empty;
        }
    }

    /// <summary>打包伝説の大太鼓領取人資料</summary>
    public void GroupServerFanDan(IEnumerable<FanDanSave> iDatas) {
        m_ListReciveDanData.Clear();
        FanDanSave[] datas = iDatas.ToArray();
        Dictionary<FanDanSave, ushort> _DicSave = new Dictionary<FanDanSave, ushort>();

        TimeSpan _Time;
        FanDanSave _Data = new FanDanSave();
        for (int i = 0; i < datas.Length; i++) {
            _Time = datas[i].m_Time - Role.Inst.serverDateTime;
            _Data.SetData( datas[i]);
            if (_Time.TotalMinutes > 0) {
                if (!_DicSave.ContainsKey(_Data)) {
                    _DicSave.Add(_Data, 1);
                } else {
                    _DicSave[_Data]++;
                }
            }
        }
        FanDanSave[] _fIds = _DicSave.Keys.ToArray();
        ushort[] _ICount = _DicSave.Values.ToArray();

        for (int firstIndex = 0; firstIndex < _fIds.Length; firstIndex++) {
            using (ReceiveDanData data = new ReceiveDanData(firstIndex + 1,//當初設計是從1開始
                                                      _fIds[firstIndex].m_Id,
                                                      _fIds[firstIndex].m_Lv,
                                                      _fIds[firstIndex].m_Icon,
                                                      _fIds[firstIndex].m_Name,
                                                     (byte)_ICount[firstIndex],
                                                     _fIds[firstIndex].m_Time)) {
                m_ListReciveDanData.Add(data);
            }
        }
        m_ListReciveDanData.Sort();

        if (m_ListReciveDanData.Count > 0) {
            m_ExcessTime = m_ListReciveDanData[m_ListReciveDanData.Count - 1].m_DateTime;
        }
      
        GetDanTip(false);

        UITenshaDan _UITenshaDan = UIs.GetUI<UITenshaDan>();
        UIMain _UIMain = UIs.GetUI<UIMain>();

        if (UIs.Visible<UITenshaDan>()) {
            _UITenshaDan.m_OpenCount ++;

            if (m_ListReciveDanData.Count > 0) {
                if (_UITenshaDan.m_OpenCount == 1 && m_HaveReceivedDanCount < m_MaxCnaReceivebyDay) {
                    _UITenshaDan.GetPageDetail(UITenshaDan.DanPage.HelpPower, true);
                } else {
                    _UITenshaDan.GetPageDetail(UITenshaDan.DanPage.HelpPower, false);
                }
            }
            _UITenshaDan.GetPageDetail(UITenshaDan.DanPage.Tensha, false);
            _UITenshaDan.m_Scroview.RsInit(Singleton<MTenshaDanData>.Inst.m_ListReciveDanData.Count);//會影響時間，太快叫用的話會整個停住
        }

        if (_UIMain != null) {
            _UIMain.ConfirmationMessage(EInterFaceKind.UITenshaDan);
        }

    }

    //檢查玩家等級
    public bool CheckPlayerlevel() {
        UIMain _UIMain = UIs.GetUI<UIMain>();
        if (Role.Inst.roleData.level < 14) {
            if (_UIMain != null && _UIMain.m_FeaturesBtn.ContainsKey(EFunctionColumns.TenShaDan) && _UIMain.m_FeaturesBtn[EFunctionColumns.TenShaDan].gameObject.activeSelf) {
                _UIMain.m_FeaturesBtn[EFunctionColumns.TenShaDan].gameObject.SetActive(false);
            }
            return false;
        } else {
            return true;
        }

    }

    /// <summary>Channel前的招呼打鼓鼓</summary>
    public void TenShaDanChannel(string iName, byte iCount) {
        string _Name = string.Format(Text.Get(2360u),iName,iCount);

        UIs.AddCenterMessage(_Name,false);
        Singleton<Chat>.Inst.Chat_SystemMsg(_Name);
        UIMain _UIMain = UIs.GetUI<UIMain>();

        if (!CheckPlayerlevel()) {
            return;
        }

        PlayDrumEffect();

        m_ExcessTime = Role.Inst.serverDateTime.AddMinutes(61);
        if (iName != Role.Inst.appearanceData.name) {
            if (UIs.Visible<UITenshaDan>()) {
                ClientSocket.Send((byte)EMsgCmdMain.Taiko, (byte)EMsgCmdSub.GetReceiveDanData, true, true);
            } else {
                if (_UIMain != null && _UIMain.m_FeaturesBtn.ContainsKey(EFunctionColumns.TenShaDan)) {
                    _UIMain.m_FeaturesBtn[EFunctionColumns.TenShaDan].SetActive(true);
                    if (Singleton<MTenshaDanData>.Inst.m_HaveReceivedDanCount < m_MaxCnaReceivebyDay) {
                        _UIMain.m_FeaturesBtn[EFunctionColumns.TenShaDan].FindChild("Animation/Background/Sprite_ChatTip").SetActive(true);
                    } else {
                        _UIMain.m_FeaturesBtn[EFunctionColumns.TenShaDan].FindChild("Animation/Background/Sprite_ChatTip").SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>使用太鼓系統訊息</summary>
    public void UseTenShaDanSuccess() {
        Singleton<Chat>.Inst.Chat_SystemMsg(string.Format(Text.Get(622047),Text.Get(Data.Inst.itemData[40163].name),m_UseCount));
        UITenshaDan _UITenshaDan = UIs.GetUI<UITenshaDan>();

        if (UIs.Visible<UITenshaDan>() && _UITenshaDan.Page == UITenshaDan.DanPage.Tensha) {
            _UITenshaDan.GetPageDetail(UITenshaDan.DanPage.Tensha, true);
        }

        ClientSocket.Send((byte)EMsgCmdMain.Taiko, (byte)EMsgCmdSub.GetReceiveDanData, true, true);        
    }

    //取得太鼓次數
    public void GetDanTip(bool iFirst) {
        UIMain _UIMain = UIs.GetUI<UIMain>();

        if (!CheckPlayerlevel()) {
            return;
        }

        if (iFirst && m_GetDanTipCount == 0) {
            m_GetDanTipCount++;
            if (m_GetDanTipCount > 255) {
                m_GetDanTipCount = 1;
            }
        }

        if (!UIs.Visible<UIMain>()) {
            return;
        }

        if (m_GetDanTipCount <= 0) {
            if (Role.Inst.serverDateTime > m_ExcessTime && _UIMain.m_FeaturesBtn.ContainsKey(EFunctionColumns.TenShaDan))
                _UIMain.m_FeaturesBtn[EFunctionColumns.TenShaDan].SetActive(false);
            return;
        }
        bool _Checkcurrentstage = false;
        if ((Stage.Inst.stageId == 1) || (Stage.Inst.stageId == 2)) {
            _Checkcurrentstage = true;
        }

        if (!_Checkcurrentstage) {
            return;
        }

        int iRoleItemCount = 0;
        for (int i = 0; i < m_ListReciveDanData.Count; i++) {
            iRoleItemCount += m_ListReciveDanData[i].m_ItemCount ;
            if (iRoleItemCount > 0) {
                break;
            }
        }

        if (Role.Inst.serverDateTime <= m_ExcessTime) {
            if (_UIMain.m_FeaturesBtn.ContainsKey(EFunctionColumns.TenShaDan))
                _UIMain.m_FeaturesBtn[EFunctionColumns.TenShaDan].SetActive(true);
            PlayDrumEffect();
        } else if (Bag.Inst.GetItemCount(m_ItmeId) >= 16 && m_CanUseCount >= 16) {
            if (_UIMain.m_FeaturesBtn.ContainsKey(EFunctionColumns.TenShaDan)) {
                _UIMain.m_FeaturesBtn[EFunctionColumns.TenShaDan].SetActive(true);
            }
            PlayDrumEffect();
        } else if (Role.Inst.serverDateTime > m_ExcessTime && _UIMain.m_FeaturesBtn.ContainsKey(EFunctionColumns.TenShaDan)) {
            _UIMain.m_FeaturesBtn[EFunctionColumns.TenShaDan].SetActive(false);
        }
    }

    //播放敲鼓Effect
    public void PlayDrumEffect() {
        if (m_HavePlayedDrum || !GUtil.In<ushort>(Stage.Inst.stageId, 2, 1)) {
            return;
        }
        m_HavePlayedDrum = true;
        Audio.PlaySound(3032);
    }

    /// <summary>取得紅點</summary>
    public int RedPoint() {
        if (m_HaveReceivedDanCount == m_MaxCnaReceivebyDay) {
            return 0;
        }
        int _RroleCount = 0;

        for (int i = 0; i < m_ListReciveDanData.Count; i++) {
            _RroleCount += m_ListReciveDanData[i].m_ItemCount;
            if (_RroleCount > 0 && m_HaveReceivedDanCount < m_MaxCnaReceivebyDay) {
                return 1;
            }
        }
        if (Role.Inst.serverDateTime < m_ExcessTime&&m_HaveReceivedDanCount < m_MaxCnaReceivebyDay) {
            return 1;
        }

        return 0;
    }

    /// <summary>顯示彈幕語系40分之後也還是要可以顯示系統訊息</summary>
    public void GiveMeDamMu(string[] iStrs) {
        PlaySystemMsg(iStrs);//戰鬥開始發彈幕并播放太鼓語音

        //如果關閉了字幕設定就不顯示彈幕了
        if (!Singleton<Setting>.Inst.ShowSubtitle) {
            m_ListSaveDanme.Clear();
            return;
        }
        Count = 0;

        float time = 0;//將文魔給的字串讀完需要的時間
        int _SubcontractCount = 0;//分筆數

        int _FineSpeedDanmy = 0;//分60筆以下的目的為快速
        int _FastSpeedDanmy = iStrs.Length >> 1;//分超快的

        if (_FastSpeedDanmy > 50) {
            string[] _FastDan = new string[_FastSpeedDanmy];//超過50筆
            Array.Copy(iStrs, (iStrs.Length - _FastSpeedDanmy), _FastDan, 0, _FastSpeedDanmy);//分超快的
            Array.Resize(ref iStrs, iStrs.Length - _FastSpeedDanmy);
            var _crFast = CoroutineMgr.StartCoroutineEx(PlayDanMu(_FastDan), PlayDanMuEndCall);
            if (_crFast.IsRunning) {
                m_ListPlayIenrator.Add(_crFast);
            }
        }
        var _cr = CoroutineMgr.StartCoroutineEx(PlayDanMu(iStrs), PlayDanMuEndCall);
        if (_cr.IsRunning) {
            m_ListPlayIenrator.Add(_cr);
        }
    }

    //播放彈幕結束的Callback
    void PlayDanMuEndCall(CoroutineMgr.CoroutineEx crex, CoroutineMgr.CrNotifyKind ntkind) {
        m_ListPlayIenrator.Remove(crex);
    }

    /// <summary>顯示系統訊息</summary>
    public void PlaySystemMsg(string[] iStr) {
        m__CurrentContent = string.Empty;
        for (int a = 0; a < iStr.Length; a++) {
            if (m__CurrentContent != iStr[a]) {
                m__CurrentContent = iStr[a];
                Singleton<Chat>.Inst.Chat_SystemMsg(m__CurrentContent);
            }
        }
    }

    //彈幕字串裡有40個數字，每次移動的數字的節點隨機
    IEnumerator PlayDanMu(string[] iStr)
    {
        int _Count = 0;//每次迴圈的次數
        int _waitCount = GetDanmuMoveInfo();
        for (int i = 0; i < iStr.Length; i++) {
#if DEBUG_LEVEL_LOG
            D.Log((Count += 1).ToString());    //測試彈幕顯示的次數
#endif
            UIs.AddDanMu(iStr[i]);
            m_ListSaveDanme.Remove(iStr[i]);

            if ((++_Count) >= _waitCount) {
                _Count = 0;
                _waitCount = GetDanmuMoveInfo();
                yield return new WaitForSeconds(0.4f);
            }
        }

    }

    private int GetDanmuMoveInfo() {
        int iCount = 0;
        float _cMax = UnityEngine.Random.Range(0 , 101)/100f;
        if (_cMax > 0.8f) {
            iCount = 3;
        } else if (_cMax > 0.3f) {
            iCount = 2;
        } else {
            iCount = 1;
        }
        return iCount;
    }

    //判斷目前是否有黑右黑左黑中在顯示(如果有則不存起來不然會互相干擾)
    public bool CheckBlackUI() {
        return UIs.Visible<UIMain>();
    }

    //判斷在戰鬥地圖的時候是不是需要將彈幕與公會系統顯示，如果需要就刪除太鼓語句
    public bool CheckCanSave() {
        if (!GUtil.In<ushort>(Stage.Inst.stageId, 1, 2)) {
            return true;
        }
        if (GUtil.In<ushort>(Stage.Inst.stageId, 1, 2) && !this.CheckBlackUI()) {
             return true;
        }
        return false;
    }
    public void GoToDrum()
    {
        FindRoad = true;
        Vector3 _MovePos = UIMain.m_SecneNpcList[EInterFaceKind.UITenshaDan].m_ModelController.transform.localPosition;
        _MovePos += new Vector3(-1, 0.1f, 0.2f);
        Stage.Inst.player.MoveToPosition(_MovePos, true, EMoveSender.Player);
        UIs.GetUI<UIMain>().OpenMask(true);
    }

    protected override void Init() {
        base.Init();
        m_FindRoad = false;
    }

    #region 守護

    /// <summary>檢查是否有足夠的守護剩餘時間</summary>
    /// <returns></returns>
    public bool CheckForRookieGuard() {
        foreach (MTenshaDanData.ReceiveDanData _data in m_ListReciveDanData) {
            System.TimeSpan _time = _data.m_DateTime - Role.Inst.serverDateTime;
            if (_time.Hours == 0 && _time.Minutes >= 5 || _time.Hours >= 1)
                return true;
        }
        return false;
    }

    #endregion
}
