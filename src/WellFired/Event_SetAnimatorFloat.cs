/*
 * Writes a chosen float parameter on the target's model Animator when the event fires.
 * GetFloatHash maps the enum to a Consts hash. The value present before the write is kept so that
 * StopEvent and UndoEvent can restore it, once per fire.
 */
using UnityEngine;

namespace WellFired
{
    [USequencerEvent( "Custom/Animator/Event_SetAnimatorFloat" )]
    [USequencerEventHideDuration]
    [USequencerFriendlyName( "Event_SetAnimatorFloat" )]
    public class Event_SetAnimatorFloat : USEventBase
    {
        public enum AnimatorFloat
        {
            Speed,
            IdleType,
            DeadType,
            WeaponType,
            /// <summary>
            /// The explicit 5 fixes the stored numbers: DeadType is 2, WeaponType 3, SeqIndex 5,
            /// AttackFront 6 and AttackBehind 7. Nothing uses 4. Reordering these values would
            /// change what saved events mean.
            /// </summary>
            SeqIndex = 5,
            AttackFront,
            AttackBehind,
        }
        public AnimatorFloat floatKind;
        public float Value;
        private bool fired;
        private float prevValue;
        private int hash;
        private Animator m_Animator = null;
        
        private void Start()
        {
            fired = false;
        }
        
        private int GetFloatHash()
        {
            switch ( floatKind )
            {
                case AnimatorFloat.Speed:
                    return Consts.MecanimF_Speed;
                    
                case AnimatorFloat.IdleType:
                    return Consts.MecanimF_IdleKind;
                    
                case AnimatorFloat.WeaponType:
                    return Consts.MecanimF_WeaponKind;

                case AnimatorFloat.AttackFront:
                    return Consts.MecanimF_AttackFront;

                case AnimatorFloat.AttackBehind:
                    return Consts.MecanimF_AttackBehind;

                case AnimatorFloat.SeqIndex:
                    return Consts.MecanimF_SeqIndex;

                // Any kind without its own case writes the Speed parameter.
                default:
                    return Consts.MecanimF_Speed;
            }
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
            if( !m_Animator )
            {
                Init();
            }

            if ( !m_Animator )
            {
                D.LogWarning( "Affected Object has no Animator component, for uSequencer Event", this );
                return;
            }

            // A fire exactly at the sequence end changes nothing and leaves fired false.
            if ( Sequence.RunningTime == Sequence.Duration )
            {
                return;
            }

            fired = true;
            hash = GetFloatHash();
            // The saved value is read from the same hash just before the overwrite. If Speed was
            // 0.5 and Value is 2, a later reset puts back 0.5.
            prevValue = m_Animator.GetFloat( hash );
            m_Animator.SetFloat( hash, Value );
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
            // fired is cleared before the restore, so a Stop followed by an Undo restores only
            // once.
            fired = false;
            m_Animator.SetFloat( hash, prevValue );
        }
    }
}
