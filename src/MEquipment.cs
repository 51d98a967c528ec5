/*
 * Runs a character's equipment panel: six equipment slots, thirteen advanced-attribute labels,
 * upgrade hints, and the strengthen and foundry requests sent to the server. OnUIEquipmentInfo
 * opens the panel, building the slot frames through InitSet on first use, then calls
 * UpdateShowRoleData. That method redraws slots, gems and attributes, and compares values against
 * m_OldContentsTmp to light green upgrade arrows, which Update hides two seconds later.
 * m_EquipmentIndex holds the selected slot as a 1-based number, with 0 meaning none; it is set
 * through CheckCallback and read by the hint, strengthen and effect code. SendStrengthen checks
 * cost and caps before sending packet 6/62, and the StrengthenEffects coroutine animates the
 * returned crit counts before a final refresh.
 */
using UnityEngine;
using System.Collections;
public class MEquipment : MonoBehaviour
{
	public UIRoleMoreInfo m_UIRoleMoreInfo;
	/// <summary>
	/// Zero means the plain equipment view: opening in Zero clears the attribute baseline and the
	/// selection, while Strengthen makes EquipmentTips do nothing. Any non-Zero state expects
	/// m_EquipmentIndex to be at least 1.
	/// </summary>
	public EEquipmentState m_State;
	public Transform m_ContentsNumerical;
	public Transform[] m_Equipment;
	public Transform m_WarriorHint;
	public UIPropsWarrioHintSet m_Hint;
	public MStrengthen m_Strengthen;
	public UIMergeInfo m_MergeInfo;
	public Transform m_Lock;
	public Transform[] m_Btn;

	/// <summary>
	/// 1-based selected slot, used as m_Equipment[m_EquipmentIndex - 1]; 0 means no slot is
	/// selected and is checked before every such lookup in OnUIEquipmentInfo, ResetUpgradeEquip and
	/// CheckCallback.
	/// </summary>
	public int m_EquipmentIndex;
	public Transform m_Background;
	public Transform m_BackgroundProperties;
	public Transform[] m_UpgradeEffects;
	public float m_EffectsPlayTime = 2;

	private bool m_ArrowParticle;
	private float m_ArrowTime;

	public UIEquipAllInfo m_EquipAllInfo;

	/// <summary>
	/// Previous attribute values at indices 1 to 13, the baseline for the upgrade arrows. A zero
	/// entry means no baseline, so no arrow is shown for that row.
	/// </summary>
	int[] m_OldContentsTmp = new int[14];
	/// <summary>
	/// Set by EquipmentTips to the current slot's Label_1 before m_Particle is assigned; the setter
	/// reads its children, so it must be set first.
	/// </summary>
	Transform _Particle;
	/// <summary>
	/// True shows the can-upgrade particle and hides the other; false does the reverse. Exactly one
	/// of the pair is active after each set.
	/// </summary>
	public bool m_Particle
	{
		set
		{
			if (value)
			{
				_Particle.FindChild("PARTICLE_05126").SetActive(true);
				_Particle.FindChild("PARTICLE_05127").SetActive(false);
			}
			else
			{
				_Particle.FindChild("PARTICLE_05126").SetActive(false);
				_Particle.FindChild("PARTICLE_05127").SetActive(true);
			}
		}
	}
		

	/// <summary>
	/// Counts down the arrows raised by UpdateShowRoleData. After two seconds it hides all thirteen
	/// rows, reruns EquipmentTips and turns off the background Effects object.
	/// </summary>
	void Update()
	{
		if(m_ArrowParticle)
		{
			m_ArrowTime += Time.deltaTime;
			if(m_ArrowTime >= 2.0f)
			{
				// Thirteen matches the attribute rows in UpdateShowRoleData, so m_UpgradeEffects
				// needs at least thirteen entries.
				for(int i = 0; i < 13; i++)
				{
					m_UpgradeEffects[i].SetActive(false);
				}

				EquipmentTips();

				m_ArrowParticle = false;
				m_ArrowTime = 0;

				//關閉背景
				if(m_Background.FindChild("Effects") != null)
				{
					m_Background.FindChild("Effects").SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Adds one item frame under each of the first six slots. The "ItemFrameObj" name is the path
	/// every later GetComponent and FindChild call uses to reach the frame.
	/// </summary>
	public void InitSet()
	{
		for ( int i = 0 ; i < 6 ; ++i )
		{	
			GameObject _ItenFrameObj = UIs.GetUI<UIFrame>().GetItemFrameObj(false,false,false,false,false,true,true,false);
			_ItenFrameObj.transform.parent = m_Equipment[i];
			_ItenFrameObj.transform.localScale = Vector3.one;
			_ItenFrameObj.transform.localPosition = Vector3.zero;
			_ItenFrameObj.name = "ItemFrameObj";
			_ItenFrameObj.SetActive(true);
		}
		m_MergeInfo.Init();
	}

	/// <summary>
	/// Opens the panel. The old selection is deselected before its index may be reset, and the hint
	/// is rebuilt only when a strengthen state is being returned to.
	/// </summary>
	public void OnUIEquipmentInfo(int iIndex = 0)
	{
		D.Log("---------角色裝備----------");

		m_UIRoleMoreInfo.SetTopLabelData(ERoleMoreInfo.UIEquipmentInfo,Text.Get(20434), m_UIRoleMoreInfo.m_RoleID);

		m_UIRoleMoreInfo.CloseUI();

		if ( m_EquipmentIndex != 0 )
			m_Equipment[m_EquipmentIndex - 1].GetComponent<UIItemFrame>( "ItemFrameObj" ).SetSelect(false);
		
		m_Lock.gameObject.SetActive(false);

		m_Hint.m_WarriorColliderBG.SetActive(false);

		// A missing frame under slot iIndex (the first slot by default) is taken as the sign that
		// InitSet has not run yet.
		if ( m_Equipment[iIndex].FindChild( "ItemFrameObj" ) == null )
			InitSet();

		// Clearing the baseline here means the refresh below lights no arrows when the panel is
		// freshly opened.
		if ( m_State == EEquipmentState.Zero )
		{
			m_OldContentsTmp = new int[14];
			m_ArrowParticle = false;
		}

		UpdateShowRoleData();

		for ( int i = 0 ; i < m_Equipment.Length ; ++i )
		{
			m_Equipment[i].GetComponent<UILabel>( "Label_2" ).text = string.Empty;
		}

		m_UIRoleMoreInfo.m_RoleTraf.localPosition = new Vector3(-150,25,0);
		m_UIRoleMoreInfo.m_Fighting.SetActive(true);
		m_UIRoleMoreInfo.m_Fighting.localPosition = new Vector3(-299,-381,0);
		m_UIRoleMoreInfo.m_Fighting.FindChild("Basemap").GetComponent<UISprite>().color = new Color32(255,97,9,255);
		
		m_UIRoleMoreInfo.m_3DRoleTraf.SetActive(true);
		m_UIRoleMoreInfo.m_AnimatorData.m_IdleType = 1;

		base.gameObject.SetActive(true);

		// Reset after UpdateShowRoleData, so the redraw itself does not depend on the selection.
		if ( m_State == EEquipmentState.Zero )
			m_EquipmentIndex = 0;

		//强化UI
		if ( m_State != EEquipmentState.Zero )
		{
			// Requires m_EquipmentIndex to be at least 1; a non-Zero state with no selection would
			// index m_Equipment[-1].
			UIItemFrame _UIItemFrame = m_Equipment[m_EquipmentIndex - 1].GetComponent<UIItemFrame>( "ItemFrameObj" );
			m_Hint.SetUpInfo(_UIItemFrame.ItemID,_UIItemFrame.m_WarriorID,_UIItemFrame.m_Index );
		}

		m_UIRoleMoreInfo.m_State = ERoleMoreInfo.UIEquipmentInfo;

	}
		
	/// <summary>
	/// Returns to the more-info view. Resetting m_State to Zero makes the next OnUIEquipmentInfo
	/// start without a baseline or selection.
	/// </summary>
	public void OffUIEquipmentInfo()
	{
		m_UIRoleMoreInfo.m_AnimatorData.m_IdleType = 2;
		m_UIRoleMoreInfo.m_RoleTraf.localPosition = new Vector3(-315,25,0);
		m_UIRoleMoreInfo.Load3DModel(m_UIRoleMoreInfo.m_RoleStar);
		m_State = EEquipmentState.Zero;
		m_UIRoleMoreInfo.m_UIMoreInfo.OnUIMoreInfo();
	}

	/// <summary>
	/// Redraws all six slots, recomputes the advanced attributes, marks the ones that rose since
	/// the last call and finally stores the new values as the baseline.
	/// </summary>
	public void UpdateShowRoleData(  )
	{
		WarriorSaveData _WarriorSaveData = Singleton< Warrior >.Inst.GetWarrior( Singleton< Warrior >.Inst.GetWarriorIndex( (ushort)m_UIRoleMoreInfo.m_RoleID ) );
		WarriorBagData _WarriorBagData;

		int [] _AdvAttribute = new int[14];

		// Any pending arrow timer is cancelled; it is raised again below only if some attribute
		// grew.
		m_ArrowParticle = false;
		m_ArrowTime = 0;

		if(m_Background.FindChild("Effects") != null)
		{
			m_Background.FindChild("Effects").SetActive(false);
		}

		m_UIRoleMoreInfo.m_Fighting.GetComponent<UILabel>( "Label_2" ).text = _WarriorSaveData.Fighting.ToString();

		for ( int j = 0 ; j < 6 ; ++j )
		{
			UIItemFrame _UIItemFrame = m_Equipment[j].GetComponent<UIItemFrame>( "ItemFrameObj" );
			_UIItemFrame.SetFashion(CheckCallback);
			// Passes j + 1 so each frame carries a 1-based slot number, matching m_EquipmentIndex.
			_UIItemFrame.SetWarriorEquipInfo( (ushort)m_UIRoleMoreInfo.m_RoleID , 0 , j + 1 , false , true , (byte)m_UIRoleMoreInfo.GetComponent<UIPanel>(). sortingOrder );
			_WarriorBagData = Singleton< Warrior >.Inst.GetWarriorBag( Singleton< Warrior >.Inst.GetWarriorIndex( (ushort)m_UIRoleMoreInfo.m_RoleID ) , j );
			// An empty slot is skipped; the remaining slots, the attribute labels and
			// EquipmentTips are still refreshed.
			if(_WarriorBagData.Id == 0 )
				continue;
		
			ItemData _ItemData = Singleton<Data>.Inst.itemData[ (ushort)_WarriorBagData.Id ];

			D.Log("-----------裝備" + j + "-----------");

			UISprite [] _ItemSprites = new UISprite[_WarriorBagData.GemID.Length];

			for( int i = 0 ; i < _WarriorBagData.GemID.Length ; ++i )
			{
				// Gem sprite i+1 is shown when the item colour is at least 3+i, but the last gem
				// position is always hidden. For example, with three gems and colour 4, sprites 1
				// and 2 are shown and sprite 3 is hidden.
				if ( (byte)_ItemData.color >= 3 + i && i != _WarriorBagData.GemID.Length - 1 )
					m_Equipment[j].GetComponent<UISprite>("Object/Sprite" + (i+1)).SetActive(true);
				else
					m_Equipment[j].GetComponent<UISprite>("Object/Sprite" + (i+1)).SetActive(false);

				int _Color;
				// The colour is clamped to 4, so colours 5 and above place gems as colour 4 does.
				if ((byte)_ItemData.color >= 5)
					_Color = 4;
				else
					_Color = (byte)_ItemData.color;

				// Gems fill the visible sprites from the end backward. With colour 4, gem 0 goes
				// to sprite 2 (4-3+1), gem 1 to sprite 1, and gem 2 gets 0 and falls back to
				// sprite 3.
				int _Index = _Color - (3 + i) + 1;
					if (_Index <= 0)
						_Index = i + 1;		

				D.Log("位置: " + _Index);

				_ItemSprites[i] = m_Equipment[j].GetComponent<UISprite>("Object/Sprite" + _Index + "/Sprite");
			}
			// Gem icons are set only for colour 3 and above; lower colours have no visible gem
			// sprites.
			if((byte)_ItemData.color >= 3)
				Singleton<Warrior>.Inst.SetGemIcon(_WarriorBagData.GemID , _ItemSprites);

		
			//強化
			m_Btn[0].SetActive(false);
			m_Btn[1].SetActive(false);
			// Both buttons are shown once the role level is at least 1. This runs only inside the
			// loop, so if every slot is empty the buttons are left unchanged.
			if(Singleton<Role>.Inst.roleData.level >= 1)
			{
				m_Btn[0].SetActive(true);
				m_Btn[1].SetActive(true);
			}
			else if(Singleton<Role>.Inst.roleData.level >= 1)
			{
				m_Btn[0].SetActive(true);
			}
		
		}

		// Fills _AdvAttribute by reference; only indices 1 to 13 are read below.
		FightFormula.GetAdvAttribute( _WarriorSaveData , ref _AdvAttribute );

		string _ValueContent;
		EAdvAttribute _EAdvAttribute;
		for ( int i = 0; i < 13; i++ )
		{
			_EAdvAttribute = (EAdvAttribute)(byte)(i + 1);
			// An arrow needs both a nonzero baseline and a rise. For example, 120 to 150 lights
			// the arrow and starts the Update timer, while 0 to 150 lights nothing.
			if(m_OldContentsTmp[i+1] != 0)
			{
				if(_AdvAttribute[i+1] - m_OldContentsTmp[i+1] > 0)
				{
					m_UpgradeEffects[i].SetActive(true);
					m_ArrowParticle = true;
				}
				else
				{
					m_UpgradeEffects[i].SetActive(false);
				}
			}
			else
			{
				m_UpgradeEffects[i].SetActive(false);
			}
			// Rate attributes are stored in hundredths, so 1250 is shown as 12.5 with a separate
			// "%" label. The NGUI colour tag is green when the arrow is lit and yellow otherwise.
			if( _EAdvAttribute.IsShowRate() )
				_ValueContent = ( _AdvAttribute[ i + 1 ] * 0.01 ).ToString();
			else
				_ValueContent = _AdvAttribute[i + 1].ToString();

			UILabel _UILabel = m_ContentsNumerical.GetComponent<UILabel>( "Label_" + (i + 1) );
			_UILabel.text = (m_UpgradeEffects[i].gameObject.activeSelf ? "[6cff00]" : "[fbef66]") + _ValueContent;

			if( _EAdvAttribute.IsShowRate() )
				_UILabel.GetComponent<UILabel>( "Label_1" ).text = (m_UpgradeEffects[i].gameObject.activeSelf ? "[6cff00]" : "[fbef66]") + "%";
		}

		//幫助UI
		EquipmentTips();

		// The local array is new on each call, so the stored baseline is never shared with the
		// next computation.
		m_OldContentsTmp = _AdvAttribute;
	}

	//顯示強化UI時外框
	public void EquipmentTips()
	{
		if(m_State == EEquipmentState.Strengthen)
			return;

		WarriorSaveData _WarriorSaveData = Singleton< Warrior >.Inst.GetWarrior( Singleton< Warrior >.Inst.GetWarriorIndex( (ushort)m_UIRoleMoreInfo.m_RoleID ) );

		for ( int i = 0 ; i < 6 ; ++i )
		{
			WarriorBagData _WarriorBagData = Singleton< Warrior >.Inst.GetWarriorBag(Singleton< Warrior >.Inst.GetWarriorIndex( (ushort)m_UIRoleMoreInfo.m_RoleID ) , i );
			// An empty slot is skipped; the tips of the slots after it are still refreshed.
			if(_WarriorBagData.Id == 0)
				continue;

			ItemData _ItemData = Singleton<Data>.Inst.itemData[ (ushort)_WarriorBagData.Id ];

			//強化
			m_Equipment[i].GetComponent<UILabel>( "Label_1" ).gameObject.SetActive(false);

			_Particle = m_Equipment[i].FindChild( "Label_1" );
				if(ItemUtil.IsItemCanUpgrade( _ItemData ))
				{
				_Particle.GetComponent<UILabel>().text = Text.Get( 700034 );

				m_Particle = true;

				_Particle.GetComponent<UILabel>().SetActive(true);
				}
			else 
			{
				// Items with no next-level item keep their label hidden.
				if(_ItemData.equipNextLevelItem == 0)
				continue;

				ItemData _NextItemData = Singleton< Data >.Inst.itemData[ _ItemData.equipNextLevelItem ];

				if(_WarriorSaveData.level >= _NextItemData.modelType)
				{
				_Particle.GetComponent<UILabel>().text = Text.Get( 700033 );

				m_Particle = false;

				_Particle.GetComponent<UILabel>().SetActive(true);
				}
			}
		}

	}

	#region 一鍵強化
	public void OnClick_Strengthen()
	{
		D.Log("---------一鍵強化----------");
		// Type 3 is the all-slots mode of SendStrengthen.
		SendStrengthen((byte)m_UIRoleMoreInfo.m_RoleID , 3 , (byte)m_EquipmentIndex);
	}
	#endregion

	#region 一鍵鑄造
	/// <summary>
	/// Sends packet 6/64 with the role ID when at least one slot passes the colour, material and
	/// money checks. The flags are reset for each slot, so all three are true only if the loop
	/// broke on a passing slot; otherwise message 700209 is shown.
	/// </summary>
	public void OnClick_Foundry()
	{
		D.Log("---------一鍵鑄造----------");

		//判斷是不是能鑄造
		bool _Colo=true;
		bool _Metarial = true;
		bool _Money = true;
		WarriorBagData _WarriorBagData;

		for ( int i = 0 ; i < 6 ; ++i )
		{	
			_Colo = false;
			_Metarial = false;
			_Money = false;

			_WarriorBagData = Singleton< Warrior >.Inst.GetWarriorBag( Singleton< Warrior >.Inst.GetWarriorIndex( (ushort)m_UIRoleMoreInfo.m_RoleID ) , i );

			// Slots whose Id is not in itemData, such as empty ones, are skipped.
			if( !Singleton<Data>.Inst.itemData.ContainsKey( (ushort)_WarriorBagData.Id ) )
				continue;

			ItemData _ItemData = Singleton<Data>.Inst.itemData[(ushort)_WarriorBagData.Id];

			if (!CheckFoundry(_ItemData))
				continue;

			_Colo = true;

			if (!ItemUtil.IsItemCanUpgrade(_ItemData))
				continue;


			_Metarial = true;

			if (!ItemUtil.CheckItemUpgradeMoney(_ItemData))
				continue;


			_Money = true;

			break;
		}

		if (_Colo && _Metarial && _Money)
		{
			Packet _Packet = new Packet();
			_Packet.Add((byte)m_UIRoleMoreInfo.m_RoleID);
			ClientSocket.Send((byte)6, (byte)64, _Packet, true, true);
		}
		else
		{
			UIs.AddCenterMessage(Text.Get(700209));
		}

	}

	/// <summary>
	/// 檢查材料是否符合鑄造等級
	/// </summary>
	public bool CheckFoundry(ItemData iData)
	{
		bool _Result = true;

		if ( (byte)iData.color >= 5  && m_UIRoleMoreInfo.m_RoleStar < (byte)iData.color + 1 )
		{
			_Result = false;
			
		}

		return _Result;
	}
	#endregion

	#region 一鍵強化特效
	/// <summary>
	/// Plays the crit counts from a strengthen. iCrit holds one count per slot, and an iLV value of
	/// 9999 suppresses that slot's particle; both arrays must be as long as m_Equipment. The
	/// display needs a selection whenever m_EquipAllInfo is active.
	/// </summary>
	public IEnumerator StrengthenEffects(float iTime , int [] iLV , int [] iCrit)
	{
		Audio.PlaySound(30006);
		if(m_EquipAllInfo.gameObject.activeSelf)
		{
			UpdateShowRoleData();
			UIItemFrame _UIItemFrame = m_Equipment[m_EquipmentIndex - 1].GetComponent<UIItemFrame>( "ItemFrameObj" );
			m_Hint.SetUpInfo(_UIItemFrame.ItemID,_UIItemFrame.m_WarriorID,_UIItemFrame.m_Index );
			m_EquipAllInfo.SetUpSingleEquipInfo(_UIItemFrame.ItemID,_UIItemFrame.m_WarriorID,_UIItemFrame.m_Index);
		}

		D.Log("---------特效播放----------");


		m_BackgroundProperties.SetActive(true);
		Audio.PlaySound(5);

		for ( int i = 0 ; i < m_Equipment.Length ; ++i )
		{
			m_Equipment[i].GetComponent<UILabel>( "Label_2" ).text = string.Empty;
			m_Equipment[i].GetComponent<UILabel>( "Label_1" ).gameObject.SetActive(false);
		}

		m_Lock.gameObject.SetActive(true);

		int[] _Add = new int[6];
		float _Time = 0;
		int _Random = 0;
		int _Like = 0;
		int _AddLike = 0;

		// _Like is the total number of crits. If it is zero the loop below never runs, so the
		// iTime / _Like division is never reached.
		for ( int i = 0 ; i < iCrit.Length ; ++i )
		{
			_Like = _Like + iCrit[i];
		}

		for ( int i = 0 ; i < m_Equipment.Length ; ++i )
		{
			m_Equipment[i].GetComponent<UILabel>( "Label_2" ).text = string.Empty;
		}

			// On each pass, every slot still short of its count gains one crit with a 50% chance,
			// then the coroutine waits iTime/_Like seconds. Once the accumulated _Time reaches
			// iTime, every slot jumps to its final count and the loop ends.
			while(_AddLike < _Like)
			{
				for(int i = 0 ; i < m_Equipment.Length ; ++i)
				{
					if(iLV[i] != 9999)
					m_Equipment[i].FindChild("PARTICLE_05101").SetActive(true);

					if(_Add[i] >= iCrit[i] || iCrit[i] == 0)
					{
						continue;
					}
					else
					{
						_Random = Random.Range(0,2);

						if(_Random == 1)
						{
							++_Add[i];
							++_AddLike;

							// On the first crit, the slot's label slides up from y -98 to -28,
							// overshooting to 1.2 at 90% of the tween.
							if(_Add[i] == 1)
							{
								TweenPosition _TweenPosition =  TweenPosition.Begin(m_Equipment[i].GetComponent<UILabel>( "Label_2" ).gameObject,0.1f,new Vector3(33,-98,0));
								_TweenPosition.animationCurve = new AnimationCurve(
									new Keyframe(0, 0),
									new Keyframe(0.9f, 1.2f),
									new Keyframe(1f, 1)
									);
								_TweenPosition.from = new Vector3(33,-98,0);
								_TweenPosition.to = new Vector3(33,-28,0);
							}
							m_Equipment[i].GetComponent<UILabel>( "Label_2" ).text = Text.Get(700042) + "x" + (_Add[i]);
						}
					}
				}
				
				_Time = _Time + (iTime / _Like);
				D.Log("-------目前秒數: " + _Time + "--------");
				if(_Time >= iTime)
				{
					for(int i = 0 ; i < m_Equipment.Length ; ++i)
					{
						if(_Add[i] > iCrit[i] || iCrit[i] == 0)
						{
							continue;
						}
						else
						{
							_Add[i] = iCrit[i];
							m_Equipment[i].GetComponent<UILabel>( "Label_2" ).text = Text.Get(700042) + "x" + iCrit[i];
						}
					}
					_AddLike = _Like;
				}
				else
				{
					yield return new WaitForSeconds(iTime / _Like);
				}
			}

			// Announces each slot with crits using the name of the item in that slot's frame.
			for(int i = 0 ; i < m_Equipment.Length ; ++i)
			{
				if(iCrit[i] != 0)
				{
					UIs.AddCenterMessage("[41c873]" + Text.Get(Singleton< Data >.Inst.itemData[ m_Equipment[i].GetComponent<UIItemFrame>("ItemFrameObj").ItemID ].name) + string.Format(Text.Get(700095),iCrit[i]));
				}
				D.Log("裝備" + (i+1) + Text.Get(Singleton< Data >.Inst.itemData[ m_Equipment[i].GetComponent<UIItemFrame>("ItemFrameObj").ItemID ].name) + " ; 爆擊:" + iCrit[i]);
			}

			yield return new WaitForSeconds(1f);

			// Fades the crit labels over two seconds, then clears them, redraws and releases
			// m_Lock, which has been shown since the start.
			for (int i = 0; i < m_Equipment.Length; i++)
			{
				TweenAlpha _TweenAlpha =  TweenAlpha.Begin(m_Equipment[i].FindChild("Label_2").gameObject,2.0f,1.0f);
				_TweenAlpha.to = 0f;
				_TweenAlpha.from = 1f;
			}

			m_BackgroundProperties.SetActive(false);
			yield return new WaitForSeconds(2f);

			for(int i = 0 ; i < m_Equipment.Length ; ++i)
			{
				m_Equipment[i].FindChild("PARTICLE_05101").SetActive(false);
				m_Equipment[i].GetComponent<UILabel>( "Label_2" ).text = string.Empty;
			}
			UpdateShowRoleData();
			m_Lock.gameObject.SetActive(false);
	}
	#endregion

	//62封包
	public void SendStrengthen(byte iWarriorID , byte iType , byte iIndex , bool iOpenBuySilver = true)
	{
		//檢查銀幣和強化石
		WarriorSaveData _WarriorSaveData = Singleton< Warrior >.Inst.GetWarrior( Singleton< Warrior >.Inst.GetWarriorIndex( iWarriorID ) );
	
		int _Max = (int)iIndex;
		int _Min = 0;
		int _EqMax = 0;
		if(iType == 3)
			iIndex = 1;
		if(iType == 3)
		{
			_Max = m_Equipment.Length;
		}
		else
		{
			_Min = (int)iIndex - 1;
		}

		for(int i = _Min ; i < _Max ; ++i)
		{
			WarriorBagData _WarriorBagData = Singleton< Warrior >.Inst.GetWarriorBag( Singleton< Warrior >.Inst.GetWarriorIndex( iWarriorID ) , i);
			ItemData _ItemData = Singleton<Data>.Inst.itemData[ (ushort)_WarriorBagData.Id ];

			// A slot whose IntensifyVal1 has reached the warrior level is capped. A single-slot
			// request stops here, while the all-slots request stops only once all slots are
			// capped.
			if(_WarriorBagData.IntensifyVal1 >= _WarriorSaveData.level)
			{
				if(iType != 3)
				{
					UIs.AddCenterMessage(Text.Get(700065));
					return;
				}
				++_EqMax;
			}

			if(_EqMax == m_Equipment.Length)
			{
				UIs.AddCenterMessage(Text.Get(700065));
				return;
			}

			// The money cost comes from formula 235, or 283 when the item kind is 20 or more, at
			// the next level IntensifyVal1 + 1. On a shortfall, iOpenBuySilver also opens the
			// silver purchase UI.
			if( (int)Singleton<Role>.Inst.roleData.money < Function.GetFormulaResult((ushort)(((byte)_ItemData.kind < 20) ? 235 : 283) , new int[]{_WarriorBagData.IntensifyVal1 + 1} ))
			{
				UIs.AddCenterMessage(Text.Get(700032));
				if(iOpenBuySilver)
				UIs.OpenUI<UIBuy_interface>( EUISell.BuySilver );
				return;
			}
			// The stock of bag item 33016 is checked against formula 236, or 284, at the same next
			// level.
			if(Singleton<Bag>.Inst.GetItemCount(33016) < Function.GetFormulaResult((ushort)(((byte)_ItemData.kind < 20) ? 236 : 284) , new int[]{_WarriorBagData.IntensifyVal1 + 1}))
			{
				UIs.AddCenterMessage(Text.Get(700031));
				return;
			}
		}

		D.Log("------------送6_62協定--------------");

		Packet _Packet = new Packet();
		_Packet.Add(iWarriorID);
		_Packet.Add(iType);
		_Packet.Add(iIndex);

		D.Log("俠客ID: " + iWarriorID + " ; 類型: " + iType + " ; 第幾件裝備: " + iIndex);

		ClientSocket.Send( (byte)6, (byte)62, _Packet, true , true );

	}

	//從新顯示裝備(一次強化)
	public void ResetUpgradeEquip(bool iDataUpgrad = false,bool iNextLevelItem = false)
	{
		if(m_EquipmentIndex == 0)
		{
			UpdateShowRoleData();
			return;
		}

		WarriorBagData _WarriorBagData = Singleton< Warrior >.Inst.GetWarriorBag(Singleton< Warrior >.Inst.GetWarriorIndex( (ushort)m_UIRoleMoreInfo.m_RoleID ) , m_EquipmentIndex - 1);
		ItemData _ItemData = Singleton<Data>.Inst.itemData[ (ushort)_WarriorBagData.Id ];
		//檢查是不是能再鑄造
		if((byte)_ItemData.color >= 6)
		{
			D.Log("-----------已滿皆----------");
		}

		if(iDataUpgrad)
		{
			_WarriorBagData.Id = _ItemData.equipNextLevelItem;
			Singleton<Warrior>.Inst.SetWarriorBag(Singleton<Warrior>.Inst.GetWarriorIndex( (ushort)m_UIRoleMoreInfo.m_RoleID ), m_EquipmentIndex - 1, _WarriorBagData);
			_ItemData = Singleton<Data>.Inst.itemData[(ushort)_WarriorBagData.Id];
			
		}

		//顯示裝備
		if(m_WarriorHint.gameObject.activeSelf)
		{
			UIItemFrame _UIItemFrame = m_Equipment[ m_EquipmentIndex - 1 ].GetComponent<UIItemFrame>( "ItemFrameObj" );
			UpdateShowRoleData();
			if(iNextLevelItem)
			{
				D.Log("ResetUpgradeEquip");
						
				m_Hint.SetUpInfo(_ItemData.equipNextLevelItem,_UIItemFrame.m_WarriorID,_UIItemFrame.m_Index );
				m_MergeInfo.SetMergeInfo(_ItemData.equipNextLevelItem);
			}
			else
			{
				m_Hint.SetUpInfo(_UIItemFrame.ItemID,_UIItemFrame.m_WarriorID,_UIItemFrame.m_Index );
			}
			
			//強化
			if(m_Strengthen.gameObject.activeSelf)
			{
				m_Strengthen.UpdateBase();
			}
		}


	}

	//關閉外框Particle(強化)
	public void CloseParticle(Transform iTraf)
	{
		iTraf.SetActive(false);
	}


	/// <summary>
	/// Registered on every frame through SetFashion. It works on the MEquipment held by
	/// UIRoleMoreInfo but updates this instance's m_EquipAllInfo. It moves the selection to the
	/// clicked frame, stores its m_Index as the 1-based slot, and shows the hint.
	/// </summary>
	public void CheckCallback(UIItemFrame iUIItemFrame){

				MEquipment _UIEquipment = UIs.GetUI< UIRoleMoreInfo >().m_UIEquipmentInfo;

				if ( _UIEquipment.m_EquipmentIndex != 0 )
					_UIEquipment.m_Equipment[_UIEquipment.m_EquipmentIndex - 1].GetComponent<UIItemFrame>( "ItemFrameObj" ).SetSelect(false);
				
				iUIItemFrame.SetSelect(true);

				_UIEquipment.m_EquipmentIndex = iUIItemFrame.m_Index;

				_UIEquipment.m_Hint.SetUpInfo(iUIItemFrame.ItemID,iUIItemFrame.m_WarriorID, iUIItemFrame.m_Index );
				m_EquipAllInfo.SetUpSingleEquipInfo(iUIItemFrame.ItemID,iUIItemFrame.m_WarriorID,iUIItemFrame.m_Index);

				_UIEquipment.m_WarriorHint.gameObject.SetActive( true );
	}
}
