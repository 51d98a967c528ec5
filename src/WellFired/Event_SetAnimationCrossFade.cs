/*
 * Makes the target's model Animator cross-fade at once into the state whose name matches the
 * chosen enum value. The Animator is fetched lazily from the object's ModelController on the first
 * fire. Nothing is done when the sequence is already at its end.
 */
using UnityEngine;

namespace WellFired
{
    [USequencerEvent( "Custom/Animator/Event_SetAnimationCrossFade" )] 
    [USequencerEventHideDuration] 
    [USequencerFriendlyName( "Event_SetAnimationCrossFade" )]
    internal class Event_SetAnimationCrossFade : USEventBase
    {
        #region UnitySerialized variables
        /// <summary>
        /// Each name here is hashed as text and used as an Animator state name, so it must match a
        /// state in the controller exactly.
        /// </summary>
        public enum MyAnimatorState
        {
            Move,
            Dizzy,
            Hit,
            Rush,
            DownHit,
            Down,
            DownWake,
            Idle,
            KnockDown,
            Dead,
            KnockBack,
            Back,
            Attack,
            Approach,
            Jump,
            Jumping,
            Falling,
            Grounded,
            FJump
        }

        public MyAnimatorState triggerName;

        #endregion

        #region Non UnitySerialized variables
        int hash;
        Animator modelAnimator;
        #endregion

        private string GetTriggerString( )
        {
            return triggerName.ToString();
        }

        private void Init( )
        {
            ModelController controller = AffectedObject.GetComponent<ModelController>();
            if ( !controller )
            {
                return;
            }

            // If there is no ModelController, modelAnimator stays null and FireEvent logs a
            // warning.
            modelAnimator = controller.Animator;
        }

        public override void FireEvent( )
        {
            if( !modelAnimator )
            {
                Init();
            }
            
            if ( !modelAnimator )
            {
                D.LogWarning( "Affected Object has no Animator component, for uSequencer Event", this );
                return;
            }

            // A fire that lands exactly at the end of the sequence is ignored.
            if ( Sequence.RunningTime == Sequence.Duration )
            {
                return;
            }

            hash = Animator.StringToHash( GetTriggerString( ) );
            // A zero transition length makes the switch immediate: triggerName Idle cross-fades
            // straight into the state hashed from the text "Idle".
            modelAnimator.CrossFade( hash, 0.0f );
        }

        public override void ProcessEvent( float runningTime )
        {
        }
    }
}
