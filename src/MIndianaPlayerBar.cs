/*
 * Holds references for one opponent row in the hunt selection list: avatar slots and hero frames,
 * name, power, friend notice, chance, and the play-once and ten-times buttons. It has no logic of
 * its own.
 */
using UnityEngine;

/// <summary>
/// 奪寶選擇對手的一列: 玩家名、戰力、陣容頭像與搶一次/十連搶按鈕.
/// </summary>
public class MIndianaPlayerBar : MonoBehaviour
{
	public UISprite[] m_SpriteAvatarPos;				// 頭像位置, MSelectFriendOrFoe 在此放 UIHeroFrame
	public UIHeroFrame[] m_PLayerHeroFrameList;
	public GameObject m_PlayOnceGO;
	public GameObject m_PlayTenTimesGO;
	public UILabel m_LabelPlayerName;
	public UILabel m_LabelPower;
	public UILabel m_LabelPowerValue;
	public UILabel m_LabelFriendNotice;
	public UILabel m_LabelFriendWordIcon;
	public UILabel m_LabelChanceString;
	public UISprite m_SpriteChanceBG;
	public UILabel m_LabelPlayOnce;
	public UILabel m_LabelPlayTenTimes;
}
