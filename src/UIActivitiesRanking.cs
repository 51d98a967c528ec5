/*
 * Shows a scrollable leaderboard for one activity score category, highlights the player's own row,
 * and pins the top three rows in a separate panel once the player is below sixth place.
 * OnLoadComplete builds the pooled scroll rows, three pinned copies and one animated copy, all
 * from a single row template. OnOpenUI refills them for a category and, when a higher score is
 * passed in, starts ExchangeEffects. The animation then runs in steps: ExchangeEffects scrolls
 * with a SpringPanel, Update waits for the spring to stop and calls POSEffects, RankingEffects
 * counts the copy's rank label down, and RankingEffectsEnd restores the real row. Rows are looked
 * up by their GameObject name, which Data sets to the 1-based list position.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 活动 - 排名
/// </summary>
public class UIActivitiesRanking : UIController {

    public EActivityScore m_State;
    /// <summary>
    /// Pooled row components created by the scroll view; OnDownDragUI refills them by object index
    /// as the list scrolls.
    /// </summary>
    private List<eActivitiesRankingData> m_DragUIData = new List<eActivitiesRankingData>();
	public Transform m_TOP;
	public Transform m_Drag;
	public Transform m_Effects;
	private GameObject m_EffectsTmp;
	private Vector3 m_EffectsPos;
	public UIScrollViewEx m_ScrollView;
	/// <summary>
	/// Number of rows visible at once; the scroll view gets two more than this as its pool.
	/// </summary>
	private int m_ShowNumber = 6;
	/// <summary>
	/// Copies of the row template that always show positions 1 to 3 inside m_TOP.
	/// </summary>
	private GameObject[] m_TheTopFew = new GameObject[3];
	/// <summary>
	/// Entry count, updated on each load or open; OnDownDragUI hides pooled rows whose data index
	/// reaches it.
	/// </summary>
	public static int m_Number = 1;
	private List<CScoreRankData> m_Data = new List<CScoreRankData>();
	/// <summary>
	/// The player's own 1-based position as returned by RankScoreSort. After a score improvement it
	/// keeps the old position until ExchangeEffects re-sorts.
	/// </summary>
	public byte m_Ranking = 0;
	public byte m_OldRanking = 0;
	/// <summary>
	/// Position after a new score is inserted; 0 means no improvement is pending in live mode.
	/// </summary>
	public byte m_NewRanking = 0;
	/// <summary>
	/// Set by ExchangeEffects so Update keeps watching the spring until it stops.
	/// </summary>
	private bool m_IsEffects = false;
    private SpringPanel m_SpringPanel;

    public bool _IsText = false;

    private void Update()
	{
        if (m_IsEffects)
        {
            // While the animated copy is visible, the real row at the new position stays hidden so
            // only the copy is seen. RankingEffectsEnd shows that row again.
            if (m_EffectsTmp.activeSelf && Extension.FindChild(m_Drag.gameObject, m_NewRanking.ToString()) != null)
            {
                Extension.SetActive(Extension.FindChild(m_Drag.gameObject, m_NewRanking.ToString()), false);
                Extension.GetComponent<UISprite>(Extension.FindChild(m_Drag.gameObject, m_NewRanking.ToString()), "Back").spriteName = "button_007_D";
                Extension.GetComponent<TweenAlpha>(Extension.FindChild(m_Drag.gameObject, m_NewRanking.ToString()), "Back").enabled = true;
            }
            // The spring disables itself at its target, which hands over to the slide and
            // count-down stage exactly once.
            if (!m_SpringPanel.enabled)
            {
                POSEffects();
                m_IsEffects = false;
            }
            // Lowers the spring strength once the difference between target y and current y falls
            // below 10, which slows the last part of the approach.
            if (m_SpringPanel.target.y - m_Drag.localPosition.y < 10)
            {
                m_SpringPanel.strength = 5;
            }
        }
	}
	
	/// <summary>
	/// 加载完成
	/// </summary>
	protected override void OnLoadComplete(){
		m_State= EActivityScore.ActivitySteelScore;
		// Starts on the steel score category and reads the player's position with no new score.
		m_Ranking = Singleton<ScoreRank>.Inst.RankScoreSort(m_State, ref m_Data, 0);
        if (m_Data.Count == 0)
        {
            // With no entries nothing is built, so the scroll view, pinned rows and effect copy
            // stay unset.
            return;
        }
        // Test mode replaces the data with 61 generated entries. Entries 11 to 16 share rank 10,
        // and scores fall from 60000 down to 0. The player is treated as last (61).
        if (_IsText)
        {
            m_Data = new List<CScoreRankData>();
            for (int i = 0; i < 61; ++i)
            {
                CScoreRankData tmp = new CScoreRankData();
                tmp.m_PlayerRank = new byte[4];
                tmp.m_ScoreArray = new uint[4];
                if (i >= 10 && i <= 15)
                {
                    tmp.m_PlayerRank[(int)m_State] = 10;
                }
                else
                {
                    tmp.m_PlayerRank[(int)m_State] = (byte)(i + 1);
                }
                tmp.m_HeadID = (byte)(i + 1);
                tmp.m_PlayerName = "玩家" + (i + 1);
                tmp.m_ScoreArray[(int)m_State] = (uint)((60 - i)*1000);
                m_Data.Add(tmp);
            }
            m_Ranking = 61;
        }
		m_Number = m_Data.Count;
		Transform Table = Extension.FindChild(m_Drag.gameObject, "Table").transform;
		GameObject headFrameObj=UIs.GetUI<UIFrame>().GetHeroFrameObj(); 		
		// The hero frame is attached to the template before it is cloned, so every pooled, pinned
		// and effect row has the "HeroFrame/HeroFrameObj" path that Data reads.
		headFrameObj.transform.parent=Table.FindChild("HeroFrame").transform;
		headFrameObj.transform.localScale=Vector3.one;
		headFrameObj.transform.localPosition=Vector3.zero;
		headFrameObj.name="HeroFrameObj";
		headFrameObj.SetActive(true);
		m_ScrollView = Extension.AddComponent<UIScrollViewEx> (m_Drag);
		// One column, a pool of 8 rows, and a 82-unit vertical step between rows; 82 is the row
		// height used in every position formula below.
		m_ScrollView.Init<eActivitiesRankingData> (1, m_ShowNumber + 2, new Vector2 (0, 82),
		                                           Table.localPosition, m_Number, Table,
		                                           OnDownDragUI, ref m_DragUIData,
		                                           UIScrollViewEx.eScrollType.Forward);
		m_SpringPanel = SpringPanel.Begin (m_ScrollView.gameObject, Vector3.zero, 10);
		for (int i = 0; i < m_TheTopFew.Length; ++i) {
			m_TheTopFew[i] = Instantiate (Table.gameObject, Vector3.zero, Quaternion.identity) as GameObject;
			m_TheTopFew[i].transform.parent = m_TOP;
			m_TheTopFew[i].transform.localScale = Vector3.one;
			// Places the pinned rows at y 180, 98 and 16.
			m_TheTopFew[i].transform.localPosition = new Vector3 (0, 180-i*82, 0);
			Data (m_TheTopFew[i], (byte)i);
			m_TheTopFew[i].SetActive (true);
		}
		m_EffectsTmp = Instantiate (Table.gameObject, Vector3.zero, Quaternion.identity) as GameObject;
		m_EffectsTmp.transform.parent = m_Effects;
		m_EffectsTmp.transform.localScale = Vector3.one;
		m_EffectsTmp.transform.localPosition = Vector3.zero;
		Extension.GetComponent<UISprite> (m_EffectsTmp, "Back").spriteName = "button_007_D";
		Extension.GetComponent<TweenAlpha> (m_EffectsTmp, "Back").enabled = true;
		// Loads the player's own row into the hidden copy that the rank animation later moves.
		Data (m_EffectsTmp, (byte)(m_Ranking-1));
		m_EffectsTmp.SetActive (false);
		base.OnLoadComplete ();
	}
	
	/// <summary>
	/// 重新开启
	/// </summary>
	protected override void OnOpenUI(bool callByPrevius, params object[] paramList){
		// paramList[0] must be a boxed byte holding the category; a Non category leaves the view
		// unchanged.
		m_State = (EActivityScore)(byte)paramList[0];
        if (m_State == EActivityScore.Non)
        { return; }
        
		int tmpFraction = 0;
		if (_IsText) {
			m_Data = new List<CScoreRankData>();
			for (int i = 0; i < 61; ++i) {
				CScoreRankData tmp = new CScoreRankData ();
				tmp.m_PlayerRank = new byte[4];
				tmp.m_ScoreArray = new uint[4];
				if (i >= 10 && i <= 15) {
					tmp.m_PlayerRank [(int)m_State] = 10;
				} else {
					tmp.m_PlayerRank [(int)m_State] = (byte)(i + 1);
				}
				tmp.m_HeadID = (byte)(i + 1);
				tmp.m_PlayerName = "玩家" + (i + 1);
				tmp.m_ScoreArray [(int)m_State] = (uint)((60-i)*1000);
				m_Data.Add (tmp);
			}
			// Clears the highlight on the row named after the previous position before the data is
			// regenerated.
			Extension.GetComponent<UISprite> (Extension.FindChild (m_Drag.gameObject, m_Ranking.ToString ()), "Back").spriteName = "button_007_N";
			Extension.GetComponent<UISprite> (Extension.FindChild (m_Drag.gameObject, m_Ranking.ToString ()), "Back").alpha = 1;
			Extension.GetComponent<TweenAlpha> (Extension.FindChild (m_Drag.gameObject, m_Ranking.ToString ()), "Back").enabled = false;
		} else {
			m_NewRanking = 0;
			if (paramList.Length >= 2) {
				// paramList[1] must be a boxed int score. Only a score above the player's stored
				// score in this category counts as an improvement.
				tmpFraction = (int)paramList [1];
				if (tmpFraction > (int)m_Data [m_Ranking - 1].m_ScoreArray [(int)m_State]) {
					Extension.GetComponent<UISprite> (Extension.FindChild (m_Drag.gameObject, m_Ranking.ToString ()), "Back").spriteName = "button_007_N";
					Extension.GetComponent<UISprite> (Extension.FindChild (m_Drag.gameObject, m_Ranking.ToString ()), "Back").alpha = 1;
					Extension.GetComponent<TweenAlpha> (Extension.FindChild (m_Drag.gameObject, m_Ranking.ToString ()), "Back").enabled = false;
					// The copy is filled from the old row before the re-sort, so the animation
					// starts from the old rank and name.
					Data (m_EffectsTmp, (byte)(m_Ranking - 1));
					// The new score is inserted here; m_Ranking intentionally keeps the old
					// position for ExchangeEffects.
					m_NewRanking = Singleton<ScoreRank>.Inst.RankScoreSort (m_State, ref m_Data, (uint)tmpFraction);
				} else {
					m_Ranking = Singleton<ScoreRank>.Inst.RankScoreSort (m_State, ref m_Data, 0);
				}
			} else {
				m_Ranking = Singleton<ScoreRank>.Inst.RankScoreSort (m_State, ref m_Data, 0);
			}
		}
		if (m_Data.Count == 0) {
			return;
		}
		m_Number = m_Data.Count;
        // Optional third and fourth parameters override the window position and scale.
        transform.localPosition = paramList.Length >= 3 ? (Vector3)paramList[2] : Vector3.zero;
        transform.localScale = paramList.Length >= 4 ? (Vector3)paramList[3] : Vector3.one;
		m_ScrollView.RsInit (m_Data.Count);
		for (int i = 0; i < m_TheTopFew.Length; ++i) {
			m_TheTopFew[i].SetActive(true);
			Data (m_TheTopFew[i], (byte)i);
		}
		// Below sixth place the pinned panel is shown and the list jumps so the player's row sits
		// near the bottom. Example: position 20 of 61 jumps to 15; position 61 of 61 jumps to 55.
		if (m_Ranking > 6) {
			Extension.SetActive(m_TOP,true);
			m_TOP.localPosition=new Vector3(0, 35, 0);
			m_ScrollView.JumpData (m_Ranking- (m_Ranking==m_Data.Count? 6:5));
		} else {
			Extension.SetActive(m_TOP,false);
		}
		m_EffectsTmp.SetActive (false);
		if (!_IsText) {
			// A smaller, non-zero new position means the player moved up, so the move is animated;
			// otherwise the own row is just highlighted.
			if (m_NewRanking < m_Ranking && m_NewRanking != 0) {
				ExchangeEffects (m_NewRanking);
			} else {
				Extension.GetComponent<UISprite> (Extension.FindChild (m_Drag.gameObject, m_Ranking.ToString ()), "Back").spriteName = "button_007_D";
				Extension.GetComponent<TweenAlpha> (Extension.FindChild (m_Drag.gameObject, m_Ranking.ToString ()), "Back").enabled = true;
				Data (m_EffectsTmp, (byte)(m_Ranking - 1));
			}
		} else {
			Extension.GetComponent<UISprite> (Extension.FindChild (m_Drag.gameObject, m_Ranking.ToString ()), "Back").spriteName = "button_007_D";
			Extension.GetComponent<TweenAlpha> (Extension.FindChild (m_Drag.gameObject, m_Ranking.ToString ()), "Back").enabled = true;
			Data (m_EffectsTmp, (byte)(m_Ranking - 1));
		}
		base.OnOpenUI (callByPrevius, paramList);
    }
	
	/// <summary> 
	/// 刷新数据
	/// </summary>
	/// <param name="iDataIndex">UI数据下标</param> 
	/// <param name="iObjIndex">UIObj下标</param> 
	public void OnDownDragUI(int iDataIndex, int iObjIndex){
		// Data indices past the end rename the pooled row to "Null", so lookups by position name
		// skip it, and then hide it.
		if (iDataIndex < m_Number) {
			Data (m_DragUIData [iObjIndex].gameObject, (byte)iDataIndex);
			// m_Index is the 1-based position that RankingEffectsEnd matches against m_NewRanking.
			m_DragUIData [iObjIndex].m_Index = iDataIndex + 1;
			m_DragUIData [iObjIndex].m_Ranking = m_Data [iDataIndex].m_PlayerRank [(int)m_State];
			m_DragUIData [iObjIndex].m_HeadID = m_Data [iDataIndex].m_HeadID;
			m_DragUIData [iObjIndex].m_Fraction = m_Data [iDataIndex].m_ScoreArray [(int)m_State];
			Extension.SetActive (m_DragUIData [iObjIndex], true);
		} else {
			m_DragUIData [iObjIndex].name="Null";
			Extension.SetActive (m_DragUIData [iObjIndex], false);
		}
	}

	/// <summary> 
	/// 数据处理
	/// <param name="iObg">ui对像</param> 
	/// <param name="iIndex">当前数据下标</param> 
	/// </summary>
	public void Data(GameObject iObg,byte iIndex){
		// The byte index limits addressable entries to 0 to 255; indices past the list hide the
		// row.
		if (iIndex + 1 > m_Data.Count) {
			iObg.SetActive (false);
			return;
		}
		// The name is the 1-based position, which FindChild lookups elsewhere rely on.
		iObg.name = (iIndex + 1).ToString ();
		UISprite tmpRankSprite = Extension.GetComponent<UISprite> (iObg, "ICON");
		UILabel tmpRankLabel = Extension.GetComponent<UILabel> (tmpRankSprite, "Label");
		// Ranks 1 to 3 get a medal sprite: rank 1 gives "ICON_034" and rank 3 gives "ICON_036".
		// Other ranks use "ICON_037" with the number shown as a label.
		if (m_Data[iIndex].m_PlayerRank[(int)m_State] <= 3) {
			tmpRankSprite.spriteName ="ICON_03" +(3+m_Data[iIndex].m_PlayerRank[(int)m_State]).ToString();
			tmpRankLabel.enabled=false;
		}else{
			tmpRankSprite.spriteName ="ICON_037";
			tmpRankLabel.enabled=true;
		}
		tmpRankLabel.text=m_Data[iIndex].m_PlayerRank[(int)m_State].ToString();
		UIHeroFrame tmpUIHeroFrame=Extension.GetComponent<UIHeroFrame>(iObg, "HeroFrame/HeroFrameObj");
		tmpUIHeroFrame.SetFriendIcon(m_Data[iIndex].m_Level,m_Data[iIndex].m_HeadID,m_Data[iIndex].m_HeadFrameID);
		Extension.GetComponent<UILabel>(iObg, "Label_1").text=m_Data[iIndex].m_PlayerName;
		if (_IsText && iIndex+1==m_Ranking) {
			Extension.GetComponent<UILabel> (iObg, "Label_1").text = "自己";
		}
		Extension.GetComponent<UILabel> (iObg, "Label_2").text = m_Data[iIndex].m_ScoreArray[(int)m_State].ToString();
		if (_IsText && iIndex+1==m_Ranking) {
			Extension.GetComponent<UILabel> (iObg, "Label_2").text = "10";
		}
		// Every refill resets the row background to its normal, non-blinking state; highlighting
		// is applied afterwards by the callers.
		Extension.GetComponent<UISprite> (iObg, "Back").spriteName = "button_007_N";
		Extension.GetComponent<UISprite> (iObg, "Back").alpha = 1;
		Extension.GetComponent<TweenAlpha> (iObg, "Back").enabled = false;
	}
	 
	/// <summary>
	/// Acts only in test mode, where the argument is passed on as the target position rather than a
	/// score.
	/// </summary>
	public void Settlement(int iFraction){
		if (_IsText) {
			if(m_NewRanking == m_Ranking){
				return;
			}
			ExchangeEffects ((byte)iFraction);
		}
	}
	
	/// <summary>
	/// In live mode m_NewRanking must already be set by OnOpenUI's re-sort.
	/// </summary>
	public void ExchangeEffects(byte iRanking){
		if (_IsText) {
			m_NewRanking = iRanking;
		}
		m_OldRanking = m_Ranking;
		// A target in the top six uses the full 500-high clip region with no pinned panel.
		// Otherwise the clip shrinks to 250 high, shifted down 124, leaving space for the pinned
		// rows.
		if (m_NewRanking <= 6) {
			m_ScrollView.GetComponent<UIPanel> ().baseClipRegion = new Vector4 (0, 0, 500, 500);
			Extension.SetActive(m_TOP,false);
		} else {
			m_ScrollView.GetComponent<UIPanel> ().baseClipRegion = new Vector4 (0, -124, 500, 250);
			Extension.SetActive(m_TOP,true);
		}
		m_ScrollView.RsInit (m_Data.Count);
		if (_IsText) {
			m_Ranking = iRanking;
		} else {
			m_Ranking = Singleton<ScoreRank>.Inst.RankScoreSort (m_State, ref m_Data, 0);
		}
		if (m_Data.Count == 0) {
			return;
		}
		// Scrolls so the old position is the lowest visible row; for example, old 20 jumps to data
		// index 14.
		if (m_OldRanking >= 6) {
			m_ScrollView.JumpData (m_OldRanking - 6);
		}
		// The copy starts over the old row. Old 4 gives y = 297 - 328 = -31; anything below sixth
		// place starts at -195, the bottom slot.
		if (m_OldRanking <= 6) {
			m_EffectsPos = new Vector3 (0, 297-m_OldRanking*82, 0);
		} else {
			m_EffectsPos = new Vector3 (0, -195, 0);
		}
		m_EffectsTmp.transform.localPosition = m_EffectsPos;
		Extension.GetComponent<UILabel> (m_EffectsTmp, "Label_2").text = m_Data [m_NewRanking - 1].m_ScoreArray [(int)m_State].ToString ();
		m_EffectsTmp.SetActive (true);
		TweenScale tmpScale = TweenScale.Begin (m_Effects.gameObject, 0.5f, Vector3.one);
		tmpScale.from=Vector3.one;
		tmpScale.to=new Vector3(1.05f,1.05f,1);
		tmpScale.enabled = true;
		if (m_OldRanking - m_NewRanking > 1 && m_OldRanking>6) {
			Extension.SetActive(Extension.FindChild(m_Drag.gameObject,m_OldRanking.ToString()),false);
		}
		// The strength falls as the jump grows, so long moves scroll slowly. For example, a move
		// from 20 to 12 is 8 places and gets strength 8.
		float strength=(float)(m_OldRanking - m_NewRanking);
		if (strength <= 3) {
			strength = 15;
		} else if (strength <= 11) {
			strength = 8;
		} else if (strength <= 21) {
			strength = 7;
		} else if (strength <= 31) {
			strength = 2;
		} else if (strength <= 41) {
			strength = 0.00001f;
		} else if (strength <= 51) {
			strength = 0.000001f;
		} else {
			strength=0.0000001f;
		}
		m_SpringPanel = SpringPanel.Begin (m_ScrollView.gameObject, Vector3.zero, strength);
		if (m_NewRanking <= 6 && m_OldRanking <= 6) {
			m_SpringPanel.target = Vector3.zero;
		} else if (m_NewRanking <= 6) {
			// Moving into the top six from below scrolls back by (|old - 5| - 1) rows. For
			// example, old 10 subtracts 4 * 82 = 328 from y.
			m_SpringPanel.target = new Vector3 (0, (m_ScrollView.transform.localPosition.y) - ((m_OldRanking >= 5 ? m_OldRanking - 5 : 5 - m_OldRanking) - 1) * 82, 0);
		} else {
			// Otherwise it scrolls back one row less than the distance. For example, 20 to 12
			// subtracts 7 * 82 = 574.
			m_SpringPanel.target = new Vector3 (0, (m_ScrollView.transform.localPosition.y) - (m_OldRanking - m_NewRanking - 1) * 82, 0);
		}
		m_SpringPanel.enabled = true;
		m_IsEffects = true;
	}

	private void POSEffects(){
		// Slides the copy from its start slot to the target slot, taking 1 second for jumps of
		// three or more places and 0.5 seconds otherwise.
		TweenPosition tmpPosition = TweenPosition.Begin(m_EffectsTmp,m_OldRanking-m_NewRanking>=3? 1:0.5f,m_EffectsPos);
		tmpPosition.from=m_EffectsPos;
		if (m_NewRanking <= 6) {
			// In the top six the target is y = 97 - (new - 1) * 82, so position 2 gives 15; lower
			// targets use the fixed slot at -113.
			tmpPosition.to = new Vector3 (0, 97 - (m_NewRanking - 1) * 82, 0);
		} else {
			tmpPosition.to = new Vector3 (0, -113, 0);
		}
		tmpPosition.enabled=true;
		// The rank count-down ticks at the same period as the slide, starting 0.3 seconds in.
		InvokeRepeating ("RankingEffects", 0.3f, m_OldRanking - m_NewRanking >= 3 ? 1 : 0.5f);
	}

	private void RankingEffects(){
		UISprite tmpRankSprite = Extension.GetComponent<UISprite> (m_EffectsTmp, "ICON");
		UILabel tmpRankLabel = Extension.GetComponent<UILabel> (tmpRankSprite, "Label");
		// The sprite follows the value the label reached on the previous tick.
		if (int.Parse (tmpRankLabel.text) <= 3) {
			tmpRankSprite.spriteName = "ICON_03" + (3 + int.Parse (tmpRankLabel.text)).ToString ();
			tmpRankLabel.enabled=false;
		}else{
			tmpRankSprite.spriteName ="ICON_037";
			tmpRankLabel.enabled=true;
		}
		// The animation stops only when the label has reached the new rank and the slide tween has
		// finished. It then shrinks the copy back to normal size and ends 0.5 seconds later.
		if (tmpRankLabel.text == m_Data [m_NewRanking - 1].m_PlayerRank [(int)m_State].ToString () && !m_EffectsTmp.GetComponent<TweenPosition> ().enabled) {
			CancelInvoke ("RankingEffects");
			TweenScale tmpScale = TweenScale.Begin (m_Effects.gameObject, 0.5f, new Vector3 (1.05f, 1.05f, 1));
			tmpScale.from=new Vector3 (1.05f, 1.05f, 1);
            tmpScale.to = Vector3.one;
            tmpScale.enabled = true;
			Invoke ("RankingEffectsEnd", 0.5f);
		} else if(byte.Parse(tmpRankLabel.text) > m_Data [m_NewRanking - 1].m_PlayerRank [(int)m_State]){
			// Counts down one rank per tick. For example, an old rank of 9 and a new rank of 7
			// give 9, 8, 7.
			tmpRankLabel.text = (int.Parse (tmpRankLabel.text) - 1).ToString ();
		}else{
			tmpRankLabel.text=m_Data [m_NewRanking - 1].m_PlayerRank [(int)m_State].ToString ();
		}
	}

	private void RankingEffectsEnd(){
		// Hides the copy and shows the pooled row that Update kept hidden during the animation.
		m_EffectsTmp.SetActive (false);
		for (int i = 0; i < m_Drag.childCount; ++i) {
			eActivitiesRankingData dragUI = m_Drag.GetChild (i).GetComponent<eActivitiesRankingData>();
			if (dragUI != null) {
				if (dragUI.m_Index == m_NewRanking) {
					Extension.SetActive (dragUI, true);
				}
			}
		}
	}
}
