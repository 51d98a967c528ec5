/*
 * Keeps the server-open welfare state in a singleton: the event rows from mall event data, a day
 * anchor taken from the server start time, and the checks that decide whether a day's events earn
 * a red dot. GetServerTime_ForWelfare must run before any day check, since they all measure from
 * m_ServerStartTime. IsHowManyDays must run before IsSetRedDot and the per-kind checks, which
 * compare against m_NowDays. Reset clears the lists, tags and init flags so the data can be read
 * again.
 */
#define  DEBUG_LEVEL_LOG

using System;
using System.Collections.Generic;
using UnityEngine;


    public class Welfare : Singleton<Welfare>
    {
        public const int            m_MainPageMax       = 15;

        public List<MallEventData>  m_WelfareAllList    = new List<MallEventData>();       //放入所有可領取的福利
        public List<MallEventData>  m_WelfareList       = new List<MallEventData>();       //每一個Day所有任務
        public List<MallEventData>  m_InitRedTipList    = new List<MallEventData>();       //紅點顯示
        public List<MallEventData>  m_DiscountList      = new List<MallEventData>();
        /// <summary>
        /// Length of the welfare period in days, used by IsIn22DaysTime.
        /// </summary>
        public byte                 m_WelfareDays       = 22;       //總福利進入天數
        public bool                 m_IsWelfareInit;   //福利開啟初始化
        /// <summary>
        /// Set once m_ServerStartTime is computed, so later calls keep the first value until Reset.
        /// </summary>
        private bool                m_IsInit;   //錨點

        public bool             m_IsReadWelfareData;

        public DateTime         m_ServerStartTime;  //伺服器開啟時間
        
        public byte             m_FinishCount;      //知道自己是否已經領完的計數

        public byte             m_CurrentDays;      //目前所進入的天數
        public ushort           m_TagPay;           //Tag－充值
        public ushort           m_TagSpend;         //Tag－消費
        /// <summary>
        /// Highest hero fighting power seen so far. Hero_Fighting raises it and only Reset lowers
        /// it.
        /// </summary>
        public uint             m_HeroFighting;     //英雄最高戰鬥力
        public int              m_NowDays;          //目前是第幾日
        public bool             m_IsOpen;
        //紅答與福利顏色
        public Color            m_ReceiveColor       = new Color32( 108, 255, 000, 255 );    //可領取文字顏色-狀態
        public Color            m_NotReceiveColor    = new Color32( 251, 249, 209, 255 );    //不能領取文字顏色-狀態
        public Color            m_BtnColor_TimeIsUP  = new Color32( 255, 255, 255, 255 );    //時間未到-按鈕顏色
        public Color            m_BtnColor_TimeIsYet = new Color32( 150, 150, 150, 255 );    //時間已到-按鈕顏色

        public Color            m_LabColor_TimeIsUP  = new Color32( 251, 249, 209, 255 );    //TimeIsUp-文字顏色
        public Color            m_LabColor_TimeIsYet = new Color32( 147, 147, 147, 255 );    //TimeIsYet-文字顏色

        /// <summary>
        /// m_ServerStartTime and m_NowDays keep their values here. Clearing m_IsInit only makes the
        /// next GetServerTime_ForWelfare compute the anchor again.
        /// </summary>
        public void Reset()
        {
            m_WelfareAllList.Clear();
            m_WelfareList.Clear();
            m_InitRedTipList.Clear();
            m_DiscountList.Clear();
            m_IsInit            = false;
            m_IsReadWelfareData = false;
            m_IsWelfareInit     = false;
            m_TagPay            = 0;
            m_TagSpend          = 0;
            m_HeroFighting      = 0;
        }

        public bool IsOpen()
        {
            // Looks up the server welfare entry of Kind 6 and reports whether its Open value is 1.
            var welfare = Singleton<Welfare_Surprise>.Inst.m_WelfareServerList.Find(Item => Item.Kind == 6);

            if ( welfare.Open == 1)
                return true;

            return false;
        }


        public void GetServerTime_ForWelfare()
        {
            if ( !m_IsInit )
            {
                // The anchor is the server start date at the daily refresh hour, with the start's
                // own time of day dropped, so any start time on one date gives the same anchor.
                m_ServerStartTime  = new DateTime( Singleton<Role>.Inst.serverStartTime.Year, Singleton<Role>.Inst.serverStartTime.Month, Singleton<Role>.Inst.serverStartTime.Day,
                                                                    Consts.DAILY_REFRESH_HOUR, 0, 0 );
                m_IsInit = true;
            }

        }

        public bool IsIn15DaysTime()
        {
            // True up to and including exactly 15 days after the anchor.
            if ( Singleton<Role>.Inst.serverDateTime > m_ServerStartTime.AddDays( 15 ) )
                return false;

            return true;
        }

        public bool IsIn22DaysTime()
        {
            // Works the opposite way to IsIn15DaysTime: true only once the time is past the anchor
            // plus m_WelfareDays days.
            if (Singleton<Role>.Inst.serverDateTime > m_ServerStartTime.AddDays(m_WelfareDays) )
                return true;

            return false;
        }


        public bool IsInTime( byte iDay )
        {
            // Day iDay opens once the anchor plus iDay - 1 days has passed. Day 1 opens right
            // after the anchor, and day 3 after two full days.
            if ( m_ServerStartTime.AddDays( iDay - 1 ) >= Singleton<Role>.Inst.serverDateTime )
            {
                return false;
       
            }

            return true;
        }

        //判斷自開服起經過了幾個Day
        public void IsHowManyDays()
        {
            // TimeSpan.Days truncates, so 1 day 23 hours after the anchor gives m_NowDays 2. Times
            // less than a day before the anchor also give 1, because the negative part truncates
            // toward zero.
            m_NowDays = ( Singleton<Role>.Inst.serverDateTime - m_ServerStartTime ).Days + 1;
        }

        public void GetWelfareData( byte iDay )
        {
            D.Log( "******************" + iDay );

            m_WelfareList.Clear();

            // FindAll returns a new list, so m_WelfareList becomes a fresh list holding that day's
            // events.
            m_WelfareList = m_WelfareAllList.FindAll( iData => iData.Days == iDay );
        }

        //是否要設置紅燈
        public bool IsSetRedDot( byte iDays )
        {
            // A day not yet reached returns false without touching m_InitRedTipList. A reached day
            // refills the list with that day's events.
            if ( iDays <= m_NowDays )
            {
                m_InitRedTipList.Clear();
                m_InitRedTipList = m_WelfareAllList.FindAll( iData => iData.Days == iDays );
            }
            else
                return false;

            bool    IsListBool = false;
            //檢查每日要有顯示紅點列表
             for ( int i = 0; i < m_InitRedTipList.Count; i++ )
             {
                 // Events of TargetKind 5 never count, and the first event that passes its check
                 // ends the search with true.
                 if ( m_InitRedTipList[i].TargetKind != 5 )
                 {
                     MallEventData  iData = m_InitRedTipList[i];

                     IsListBool = ReturnList( iData );

                     if ( IsListBool )
                         return true;
                 }
             }

            return false;
        }

//判斷為哪種開啟條件,並Call出相對應判斷
        public bool ReturnList( MallEventData iData )
        {
            // TargetKinds 6 and 7 both go to IsConsume, which reads the pay or the spend counter
            // depending on the kind. Any other kind, including 1 and 5, gives false.
            switch ( iData.TargetKind )
            {
                case 0: return IsWelfare( iData );
                case 2: return IsLevelUp( iData );
                case 3: return IsFighting( iData );
                case 4: return IsMission( iData );
                case 6: return IsConsume( iData );
                case 7: return IsConsume( iData );
                default: return false;
            }
        }

        #region 判斷達成是否有通過,通過就變紅燈

        /// <summary>
        /// Every check in this region first returns false for a claimed event, then requires Days -
        /// 1 &lt;= m_NowDays, so Days 3 still passes when m_NowDays is 2.
        /// </summary>
        private bool IsWelfare( MallEventData iData )
        {
            if ( IsGetFlag( iData.TagID ) )
            {
                return false;
            }

            if ( iData.Days - 1 <= m_NowDays)
            {
                return true;
            }

            return false;
        }

        public bool IsLevelUp( MallEventData iData )
        {
            if ( IsGetFlag( iData.TagID ) )
            {
                return false;
            }

            if ( Singleton<Role>.Inst.roleData.level >= iData.TargetNum && (iData.Days - 1 <= m_NowDays) )
            {
                return true;
            }

            return false;
        }


        public bool IsFighting( MallEventData iData )
        {
            // The highest power is refreshed first, so TargetNum is compared against the best hero
            // at the time of the call.
            Hero_Fighting();

            if ( IsGetFlag( iData.TagID ) )
            {
                return false;
            }

            if ( iData.TargetNum <= m_HeroFighting && (iData.Days - 1 <= m_NowDays) )
            {
                return true;
            }

            return false;
        }

        public bool IsMission( MallEventData iData )
        {
            if ( IsGetFlag( iData.TagID ) )
            {
                return false;
            }

            StageData Aa;

            // TargetNum is used as a stage key. The mission counts as done when that stage's
            // m_StageSign bit is set in the role's flag bytes, and an unknown stage gives false.
            if ( Singleton<Data>.Inst.stageData.TryGetValue( (ushort)iData.TargetNum, out Aa ) )
            {
                if ( Function.GetFlag( Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, (int)Aa.m_StageSign ) )
                {
                    if ( iData.Days - 1 <= m_NowDays )
                    {
                        return true;
                    }
                }
            }


            return false;
        }


        public bool IsConsume( MallEventData iData )
        {
            if ( IsGetFlag( iData.TagID ) )
            {
                return false;
            }

            if ( iData.TargetKind == 6 )
            {
                // Kind 6 compares the counter stored under m_TagPay with TargetNum, and kind 7
                // uses the counter under m_TagSpend. Both tags come from ReadMallEventData and
                // stay 0 until it runs.
                uint IsCount = Function.GetFlag( Singleton<Role>.Inst.m_DicActionFlag, m_TagPay );

                if ( Function.GetFlag( Singleton<Role>.Inst.m_DicActionFlag, m_TagPay ) >= iData.TargetNum && iData.Days - 1 <= m_NowDays) 
                {
                    return true;
                }
            }

            
            else if ( iData.TargetKind == 7 )
            {
                uint IsCount = Function.GetFlag( Singleton<Role>.Inst.m_DicActionFlag, m_TagSpend );

                if ( Function.GetFlag( Singleton<Role>.Inst.m_DicActionFlag, m_TagSpend ) >= iData.TargetNum && iData.Days - 1 <= m_NowDays) 
                {
                    return true;
                }
            }

            return false;
        }

        #endregion

        #region Get

        //取得是否有領取
        public bool IsGetFlag( ushort iFlag )
        {
            // The claimed state is one bit in the role's flag bytes, indexed by the event's TagID.
            if ( Function.GetFlag( Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, iFlag ) )
            {
                return true;
            }
            return false;
        }

        #endregion


        #region 檢查英雄最高戰鬥力
        public void Hero_Fighting()
        {
            // Only raises m_HeroFighting, so it holds the maximum across every call since Reset.
            foreach ( KeyValuePair<int, WarriorSaveData> i in Singleton<Warrior>.Inst.warriors )
            {
                if ( i.Value.Fighting > m_HeroFighting )
                    m_HeroFighting = i.Value.Fighting;
            }
        }
        #endregion

        #region 除出MallEvent
        /// <summary>
        /// Only rows of MainKind 6 (server-open welfare) are added to the full list. Of those, only
        /// open rows set the pay and spend tags, and the first such row of each kind wins.
        /// </summary>
        public void ReadMallEventData()
        {
            foreach ( KeyValuePair<ushort, MallEventData> i in Singleton<Data>.Inst.malleventData )
            {

                if ( i.Value.MainKind == 6 )
                {
                    if ( i.Value.Open )
                    {
                        if ( i.Value.TargetKind == 6 )
                        {
                            if ( m_TagPay == 0 )
                                m_TagPay = i.Value.TagKind;
                        }
                        else if ( i.Value.TargetKind == 7 )
                        {
                            if ( m_TagSpend == 0 )
                                m_TagSpend = i.Value.TagKind;
                        }
                    }    


                    // Rows are added whether they are open or not, and the list is appended to
                    // rather than cleared. Reading again therefore needs Reset first to avoid
                    // repeated rows.
                    m_WelfareAllList.Add( i.Value );
                }
            }
        }
        #endregion
    }
