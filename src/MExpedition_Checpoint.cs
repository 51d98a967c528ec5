/*
 * Shows one expedition checkpoint: Updates works out its state from the manager's progress index
 * and the player's reward flags, the Status setter redraws the button, treasure, star label and
 * battlefield sprite, and a click sends the request that fits that state. OnLoadComplete has to
 * run before any status is set, because drawing reads Texturename.
 */
using UnityEngine;

public class MExpedition_Checpoint : MonoBehaviour
{
    public enum EStatus : byte
    {
        None = 0,           //無作用
        fight = 1,          //戰鬥
        End = 2,            //勝利
        Takereward = 3,     //領取獎勵
    }

    public UISprite Treasure;
    public UISprite Battlefield;
    public GameObject BtnObj;
    /// <summary>
    /// Zero-based position of this checkpoint; requests send it plus one.
    /// </summary>
    public byte Index;
    public string[] Texturename;
    /// <summary>
    /// Bit index in the player's flag bytes that marks this checkpoint's reward as claimed; the bit
    /// just before it decides whether the current checkpoint can be fought.
    /// </summary>
    public ushort AwardFlag;

    public UILabel m_Label_Star;

    public EStatus Status
    {
        get
        {
            return _Status;
        }
        set
        {
            _Status = value;
            SetUIinformation();
        }
    }
    public EStatus _Status;
    public void OnLoadComplete(byte iIndex, string[] iTexturename, ushort iAwardFlag)
    {
        this.Index = iIndex;
        this.Texturename = iTexturename;
        this.AwardFlag = iAwardFlag;

        UIEventListener.Get(BtnObj).onClick = OnClickButton;
    }
	public void Updates()
	{

        // Example: with progress index 3, checkpoint 1 falls to the last branch; if its reward bit
        // is unset it becomes Takereward, and if the bit is set it becomes End and adds one to
        // PassNumber.
        if (Singleton<MExpedition_Manager>.Inst.m_Schedule.Index == Index)
        {
            if (Index != 0)
            {
                //是否領取前一關獎勵
                if (Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, (int)AwardFlag - 1))
                    this.Status = EStatus.fight;
                else
                    this.Status = EStatus.None;
            }
            else
            {
                // The first checkpoint has no earlier reward to check, so it can always be fought
                // once it is current.
                this.Status = EStatus.fight;
            }
        }
        else if(Singleton<MExpedition_Manager>.Inst.m_Schedule.Index < Index)
            this.Status = EStatus.None;
        else
        {
            if (Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, AwardFlag))
            {
                this.Status = EStatus.End;
                Singleton<MExpedition_Manager>.Inst.PassNumber++;
            }
            else
                this.Status = EStatus.Takereward;
        }
	}
    private void SetUIinformation()
    {
        
        bool ins = false;
        switch (_Status)
        {
            case EStatus.fight:
            case EStatus.Takereward:
                ins = true;
                break;
            default:
                break;
        }

        // The collider is on only for fight and Takereward, the two states OnClickButton acts on.
        this.BtnObj.GetComponent<BoxCollider>().enabled = ins;
        this.Treasure.enabled = _Status == EStatus.Takereward ? true : false;

        if (m_Label_Star != null)
        {
            m_Label_Star.color = _Status == EStatus.Takereward || _Status == EStatus.End ? Consts.Unity_Color_Gray : Consts.Unity_Color_Orange;
            m_Label_Star.effectColor = _Status == EStatus.Takereward || _Status == EStatus.End ? Consts.Unity_Color_TagNotChoose : Consts.Unity_Color_White;
        }
        // Turns the status into a sprite slot: None is 0, fight is 1, and End and Takereward are
        // both 2, so Texturename needs at least three names.
        byte Index = (byte)((byte)_Status > 2 ? 2 : (byte)_Status);


        Battlefield.spriteName = Texturename[(int)Index];
    }
    private void OnClickButton(GameObject iObj)
    {
        switch (_Status)
        {
            case EStatus.fight:
                    // Asks for stage information (73) for this 1-based stage; the reply opens the
                    // information panel.
                    Singleton<MExpedition_Manager>.Inst.SendClientSocket(10, 73, Index + 1);
                break;
            case EStatus.Takereward:
                    Singleton<MExpedition_Manager>.Inst.SendClientSocket(10, 74, Index + 1);
                break;
            default:
                break;
        }
        

    }
}
