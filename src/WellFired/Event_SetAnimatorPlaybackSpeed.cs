/*
 * Changes the speed of the target's model Animator for the length of the event. FireEvent saves
 * the old speed and applies playbackSpeed. StopEvent and UndoEvent both put the saved speed back.
 * Unlike the other animator events, this one also fires at the very end of the sequence.
 */
using UnityEngine;

namespace WellFired
{
    [USequencerEventAttribute( "Custom/Animator/Event_SetAnimatorPlaybackSpeed" )]
    [USequencerFriendlyName( "Event_SetAnimatorPlaybackSpeed" )]
    [USequencerEventHideDuration]
    public class Event_SetAnimatorPlaybackSpeed : USEventBase
    {
        public float playbackSpeed = 1.0f;
        
        /// <summary>
        /// This is valid only once hasPrevPlaybackSpeed is true.
        /// </summary>
        private float prevPlaybackSpeed;
        /// <summary>
        /// This is never cleared, so every later Stop or Undo writes the same saved speed again,
        /// even after it has already been restored.
        /// </summary>
        private bool hasPrevPlaybackSpeed;
        private Animator modelAnimator;
        
        private void Init( )
        {
            ModelController controller = AffectedObject.GetComponent<ModelController>();
            if ( !controller )
            {
                return;
            }
            
            modelAnimator = controller.Animator;
        }

        public override void FireEvent( )
        {
            if ( !modelAnimator )
            {
                Init();
            }
            
            if ( !modelAnimator )
            {
                D.LogWarning( "Affected Object has no Animator component, for uSequencer Event", this );
                return;
            }

            // A speed of 1 saved here before a playbackSpeed of 0 is applied freezes the model
            // until the event is stopped or undone, which puts 1 back.
            prevPlaybackSpeed = modelAnimator.speed;
            hasPrevPlaybackSpeed = true;
            modelAnimator.speed = playbackSpeed;
        }

        public override void ProcessEvent( float runningTime )
        {
        }
        
        public override void StopEvent( )
        {
            UndoEvent();
        }

        public override void UndoEvent( )
        {
            // If there was no earlier fire there is no saved speed, so nothing is restored.
            if ( !hasPrevPlaybackSpeed )
            {
                return;
            }
            
            // The Animator may have to be looked up again here when undo runs on an instance that
            // has not fetched it yet.
            if ( !modelAnimator )
            {
                Init();
            }
            
            if ( !modelAnimator )
            {
                D.LogWarning( "Affected Object has no Animator component, for uSequencer Event", this );
                return;
            }
            modelAnimator.speed = prevPlaybackSpeed;
        }
    }
}
