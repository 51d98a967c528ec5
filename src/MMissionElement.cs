/*
 * Hold references to the widgets of one daily mission row and one score-reward tile, for UIMission
 * to fill on each refresh.
 */
using System;
using UnityEngine;
using LitJson;

public class MMissionElement : MonoBehaviour
{
    public GameObject Obj;
    public UISprite Sprite_MissionIcon;
    public UIItemFrame ItemFrame_Reward;
    public GameObject Sprite_RewardIcon;
    public UILabel Label_Rewardnumber;
    public UILabel Label_Fraction;
    public UILabel Label_MissionCount;
    public UILabel Label_MissionProject;
    public UILabel Label_Reset;
    public UILabel Label_LinkOrReward;
    public GameObject Button_Reset;
    public GameObject Butto_LinkOrReward;
    public GameObject Hint_RewqrdIcon;
    public UISprite UISprite_Backplane;
    public UISprite UISprite_Backplane2;
    public UISprite UISprite_NEWMark;
    /// <summary>
    /// Holds the mission's Type2, which UIMission uses as the key into its per-type maximum score
    /// table.
    /// </summary>
    public byte Type;

    public UILabel Label_Live;
}


public class MMissionSpecialElement : MonoBehaviour
{
    public GameObject Obj;
    public UISprite Sprite_BackgroundColor_1;
    public UISprite Sprite_BackgroundColor_2;
    public UISprite Sprite_ObjIcon;
    public UILabel Label_ObjName;
    public UILabel Label_Fraction;
    public RewardData RewardData;
    public BoxCollider Collider;
    public enum RewardStatus : byte
    {
        Undone = 0,
        Conform = 1,
        Complete = 2,
    }
    /// <summary>
    /// Set by UIMission when the tiles are refreshed and read back by ChangeColor to restore each
    /// tile's colour after a click.
    /// </summary>
    public RewardStatus Status;
}
