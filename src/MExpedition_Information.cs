/*
 * Runs the expedition stage information panel. OnLoadComplete swaps each placeholder for a hero or
 * item frame taken from the shared frame UI. OpenUI fills those frames from the manager's
 * InformationData and hides the main expedition buttons. The close button brings those buttons
 * back, and the go button leads into team selection. Picking a team writes it into the deploy data
 * and sends the fight request, whose reply starts the battle.
 */
using UnityEngine;
using System;

public class MExpedition_Information : MonoBehaviour 
{

	[SerializeField]
	private GameObject Ojb;


	[SerializeField]
	private GameObject[] HeroAy;
    [SerializeField]
    private GameObject[] RewardAy;
    [SerializeField]
    private GameObject ButtonGOTO;

    [SerializeField]
    private UILabel PlayName;
    [SerializeField]
    private UILabel Location;

    [SerializeField]
    private UILabel[] m_HeroName;
    [SerializeField]
    private UISprite[] m_HeroHp;

    /// <summary>
    /// Reading tells whether the panel is shown; setting true does nothing, and only false hides
    /// it.
    /// </summary>
    public bool UIOjb
    {
        get
        {
            return Ojb.activeSelf;
        }
        set
        {
            if (value)
                return;
           Ojb.SetActive(value);
        }
    }
    public void OnLoadComplete()
    {
        UIEventListener.Get(Ojb).onClick = OnClickButton;
        UIEventListener.Get(ButtonGOTO).onClick = OnClickButton;

        // After this loop HeroAy holds the new frames, not the scene placeholders, so OpenUI works
        // on the frames; the name and HP widgets are moved under each frame so they follow it.
        for (byte i = 0; i < HeroAy.Length;i++)
        {
            GameObject Temp = UIs.GetUI<UIFrame>().GetHeroFrameObj();
            Temp.transform.parent = HeroAy[i].transform.parent;
            Temp.transform.localPosition = HeroAy[i].transform.localPosition;
            Temp.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            Extension.AddChild(Temp, m_HeroName[i].gameObject);
            Extension.AddChild(Temp, m_HeroHp[i].gameObject);

            HeroAy[i].SetActive(false);
            HeroAy[i] = Temp;
        }

        //獎勵道具
        for (byte i = 0; i < RewardAy.Length; i++)
        {
            GameObject Temp = UIs.GetUI<UIFrame>().GetItemFrameObj(true, false, false, false, false, false, false, false);
            Temp.transform.parent = RewardAy[i].transform.parent;
            Temp.transform.localPosition = RewardAy[i].transform.localPosition;
            Temp.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            RewardAy[i].SetActive(false);
            RewardAy[i] = Temp;
        }
    }
    public void OpenUI(MExpedition_Manager.InformationData iData)
    {
        RewardData[] iRewardAy = iData.RewardAy;
        MExpedition_Manager.SimpleHeroData[] iEnemyHeroAy = iData.EnemyHeroDataAy;

        string TempOwner = string.Empty;
        string TempTier = string.Empty;

        PlayName.text = iData.EnemyName;
        // Shows the position out of DataLength, e.g. "3/8".
        Location.text = string.Format("{0}/{1}", iData.Index, MExpedition_Manager.DataLength);


        //隱藏
        for (byte i = 0; i < HeroAy.Length; i++)
            HeroAy[i].SetActive(false);

        // Every slot is hidden first, so extra slots stay hidden when fewer enemies are given; the
        // loop stops at whichever array is shorter.
        for (byte i = 0; i < iEnemyHeroAy.Length && i < HeroAy.Length; i++)
        {
            UIHeroFrame TempHeroFrame = HeroAy[i].GetComponent<UIHeroFrame>();
            TempHeroFrame.SetHeroIcon(iEnemyHeroAy[i].Level, (byte)iEnemyHeroAy[i].Id, (byte)iEnemyHeroAy[i].Class);

            TempTier = Consts.Hero_Tier_ColorCode[iEnemyHeroAy[i].Class];

            if (Singleton<Data>.Inst.m_HeroData.ContainsKey((byte)iEnemyHeroAy[i].Id))
            {
                m_HeroName[i].text = TempTier + Text.Get(Singleton<Data>.Inst.m_HeroData[(byte)iEnemyHeroAy[i].Id].NameStrIndex);
                // The HP bar fill is current HP over max, e.g. 300 of 1200 gives 0.25. When the
                // hero id is not in m_HeroData, the name and bar keep whatever they showed before.
                m_HeroHp[i].transform.FindChild("HP").GetComponent<UISprite>().fillAmount = (float)iEnemyHeroAy[i].HP / (float)iEnemyHeroAy[i].HP_Max;
            }

            TempHeroFrame.gameObject.SetActive(true);
        }


        //獎勵
        for (byte i = 0; i < RewardAy.Length; i++)
            RewardAy[i].SetActive(false);
        for (byte i = 0; i < iRewardAy.Length && i < RewardAy.Length; i++)
        {
            UIItemFrame TempObj = RewardAy[i].GetComponent<UIItemFrame>();
            // parameters[1] is passed as the shown count, the same field the manager prints in
            // reward messages.
            TempObj.SetCommonInfoItem(iRewardAy[i].itemId, true, iRewardAy[i].parameters[1]);
            TempObj.gameObject.SetActive(true);
        }


        Ojb.SetActive(true);
        // These buttons stay hidden while the panel is open; closing it through Ojb shows them
        // again.
        UIs.GetUI<UIExpedition>().m_Button_Exchange.SetActive(false);
        UIs.GetUI<UIExpedition>().m_Button_Reset.SetActive(false);
        UIs.GetUI<UIExpedition>().m_SurpluCont.SetActive(false);
           
    }
    private void OnClickButton(GameObject iObj)
    {
        if(iObj == Ojb)
        {
            UIs.GetUI<UIExpedition>().m_Information.SetActive(false);
            UIs.GetUI<UIExpedition>().m_Button_Exchange.SetActive(true);
            UIs.GetUI<UIExpedition>().m_Button_Reset.SetActive(true);
            UIs.GetUI<UIExpedition>().m_SurpluCont.SetActive(true);
            return;
        }
        else if(iObj == ButtonGOTO)
        {
            ComputeTeamHp();
            // Team HP is worked out first, so fallen heroes are already cleared from the saved
            // team when the team UI opens.
            UIs.OpenUI<UITeam>(EOtherTeamIndex.Expedition, Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo[(byte)ETeamIndex.Expedition].HeroIDAy, new UITeam.TeamCallback(TeamCallback));
            return;
        }
    }
    private void TeamCallback(uint[] Team)
    {
        // HeroIDAy is an array, so CopyTeam is the same array and the loop writes into the saved
        // team directly; slots beyond the shorter length keep their old ids.
        uint[] CopyTeam = Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo[3].HeroIDAy;
        for (byte i = 0; i < CopyTeam.Length && i < Team.Length; i++)
        {
            CopyTeam[i] = Team[i];
        }

        Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo[3].HeroIDAy = CopyTeam;
        // Sends FightReady (71), which packs this team's ids.
        Singleton<MExpedition_Manager>.Inst.SendClientSocket(10, 71);
    }
    private void ComputeTeamHp()
    {
        MExpedition_Manager.SimpleHeroData HeroAY;
        // Own hero HP as last read by the manager, keyed by hero id.
        System.Collections.Generic.Dictionary<ushort, MExpedition_Manager.SimpleHeroData> TempData = Singleton<MExpedition_Manager>.Inst.m_InformationData.MyHeroDataAy;

        ushort[] iHeroIDAY = new ushort[TempData.Count];
        TempData.Keys.CopyTo(iHeroIDAY,0);

        for (byte i = 0; i < iHeroIDAY.Length; i++)
        {
            if (TempData.ContainsKey(iHeroIDAY[i]))
            {
                TempData.TryGetValue(iHeroIDAY[i], out HeroAY);

                TeamBlood TempBlood = new TeamBlood();
                TempBlood.m_HeroId = iHeroIDAY[i];
                TempBlood.m_BloodValue = (float)HeroAY.HP / (float)HeroAY.HP_Max;
                // Appends one HP ratio for each known hero to the team's blood list, e.g. HP 500
                // of 1000 gives 0.5; nothing here clears earlier entries.
                Singleton<Team>.Inst.m_BloodData.Add(TempBlood);
            }
        }

        uint[] CopyTeam = Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo[3].HeroIDAy;
        for (byte i = 0; i < CopyTeam.Length;i++)
        {
            if(TempData.ContainsKey((ushort)CopyTeam[i]))
            {
                TempData.TryGetValue((ushort)CopyTeam[i], out HeroAY);
                // Any team slot whose hero has no HP left is set to 0, which frees that slot.
                if(HeroAY.HP <= 0)
                    CopyTeam[i] = 0;
            }
        }
    }
}
