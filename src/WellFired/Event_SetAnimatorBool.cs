/*
 * Sets an Animator trigger or bool parameter on the target's model when the event fires.
 * GetTriggerString maps the chosen enum value to a parameter hash from Consts and says whether
 * that parameter is a trigger or a bool. For a bool, the old value is saved so that StopEvent and
 * UndoEvent can put it back. Triggers are never reset.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WellFired
{
    [USequencerEvent( "Custom/Animator/Event_AnimatorBool" )] 
    [USequencerEventHideDuration] 
    [USequencerFriendlyName( "Event_AnimatorBool" )]
    internal class Event_SetAnimatorBool : USEventBase
    {

        #region UnitySerialized variables
        /// <summary>
        /// Six of the eight values map to triggers. Dizzy, DeadRoll and DeadNormal map to bools,
        /// which are the only ones that ResetValue restores.
        /// </summary>
        public enum AnimatorTrigger
        {
            Hit,
            Dizzy,
            Idle,
            DeadRoll,
            DeadNormal,
            Attack,
            SeqStart,
            SeqEnd
        }

        public enum ValueType
        {
            None,
            Trigger,
            Boolean
        }
        public AnimatorTrigger triggerName;
        /// <summary>
        /// This is used only for bool parameters and is ignored for triggers.
        /// </summary>
        public bool value = true;
        #endregion

        #region Non UnitySerialized variables

        int hash;
        ValueType type;
        /// <summary>
        /// This holds the bool value read just before the event overwrote it, and is valid only
        /// while fired is true.
        /// </summary>
        bool preValue = false;
        /// <summary>
        /// This is set on fire and cleared on reset, so a reset takes effect once and only after a
        /// real fire.
        /// </summary>
        bool fired = false;
        Animator m_Animator = null;

        #endregion

        void Start( )
        {
            preValue = false;
            fired = false;
        }

        /// <summary>
        /// Returns the hash as Key and the parameter kind as Value.
        /// </summary>
        private KeyValuePair<int, ValueType> GetTriggerString( )
        {
            int hashStr = 0;
            ValueType type = ValueType.None;
            switch( triggerName )
            {
            case AnimatorTrigger.Hit:
                hashStr = Consts.MecanimT_AttackStop;
                type = ValueType.Trigger;
                break;
            case AnimatorTrigger.Idle:
                hashStr = Consts.MecanimT_Idle;
                type = ValueType.Trigger;
                break;
            case AnimatorTrigger.Dizzy:
                hashStr = Consts.MecanimB_Dizzy;
                type = ValueType.Boolean;
                break;
            case AnimatorTrigger.DeadRoll:
                hashStr = Consts.MecanimB_DeadRoll;
                type = ValueType.Boolean;
                break;
            case AnimatorTrigger.DeadNormal:
                hashStr = Consts.MecanimB_DeadNormal;
                type = ValueType.Boolean;
                break;
            case AnimatorTrigger.Attack:
                hashStr = Consts.MecanimT_Attack;
                type = ValueType.Trigger;
                break;
            case AnimatorTrigger.SeqStart:
                hashStr = Consts.MecanimT_SeqStart;
                type = ValueType.Trigger;
                break;
            case AnimatorTrigger.SeqEnd:
                hashStr = Consts.MecanimT_SeqEnd;
                type = ValueType.Trigger;
                break;
            default:
                break;
            }
            return new KeyValuePair<int, ValueType>( hashStr, type );
        }

        private void Init( )
        {
            ModelController controller = AffectedObject.GetComponent<ModelController>();
            if ( !controller )
            {
                return;
            }
            
            m_Animator = controller.Animator;
        }

        public override void FireEvent( )
        {
            if ( !m_Animator )
            {
                Init();
            }

            if ( !m_Animator )
            {
                D.LogWarning( "[" + AffectedObject.name + "]沒有Animator，無法播放動作" );
                return;
            }

            // Skipping a fire at the very end of the sequence also leaves fired false, so nothing
            // is restored later.
            if ( Sequence.RunningTime == Sequence.Duration )
            {
                return;
            }

            fired = true;

            KeyValuePair<int, ValueType> result = GetTriggerString();
            hash = result.Key;
            type = result.Value;
            if ( type == ValueType.Trigger )
            {
                m_Animator.SetTrigger( hash );
            }
            else
            {
                // The current value is read before it is written so that the previous state can be
                // restored. If the bool was already true and value is true, the reset writes back
                // true.
                preValue = m_Animator.GetBool( hash );
                m_Animator.SetBool( hash, value );
            }
        }

        public override void ProcessEvent( float runningTime )
        {
        }

        public override void StopEvent( )
        {
            ResetValue();
        }

        public override void UndoEvent( )
        {
            ResetValue();
        }

        private void ResetValue( )
        {
            if ( !m_Animator )
            {
                return;
            }
            if ( !fired )
            {
                return;
            }
            // Fired triggers are left alone and fired stays set, because a trigger has no earlier
            // value to restore.
            if ( type == ValueType.Trigger )
            {
                return;
            }
            m_Animator.SetBool( hash, preValue );
            
            fired = false;
        }
    }
}
