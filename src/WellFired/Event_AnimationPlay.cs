/*
 * Plays a named clip through the legacy Animation component as a sequencer event. Outside play
 * mode the event keeps its Duration in step with the clip or loop length. When the sequence
 * scrubs, ProcessEvent samples the clip pose at a chosen time. When it plays, FireEvent starts the
 * clip and calls TriggerDelegate. EndEvent calls EndDelegate, and StopEvent stops every animation
 * on the object.
 */
using System;
using UnityEngine;

namespace WellFired
{
    [USequencerEvent( "Custom/Animation/Event_AnimationPlay" )]
    [USequencerEventHideDuration]
    [USequencerFriendlyName( "Event_AnimationPlay (Legacy)" )]
    public class Event_AnimationPlay : USEventBase
    {
        #region UnitySerialized variables

        public string animationClip;
        public WrapMode wrapMode;
        public Action TriggerDelegate;
        public Action EndDelegate;
        public float playbackSpeed = 1.0f;
        /// <summary>
        /// Used as the event Duration only when wrapMode is Loop or PingPong, since a looping clip
        /// has no natural end.
        /// </summary>
        public float LoopTime = 1.0f;

        #endregion

        #region at Editor

        void Update()
        {
            // Only in the editor, so that changing the clip, speed or wrap mode resizes the event
            // on the timeline.
            if ( !Application.isPlaying )
            UpdateDuration();
        }

        #endregion

        void OnEnable( )
        {
            UpdateDuration();
        }

        void UpdateDuration( )
        {
            // For looping modes the length comes from LoopTime. Otherwise it is the clip length
            // scaled by speed: a 2 second clip at playbackSpeed 0.5 gives a Duration of 4. If the
            // clip is not found, Duration is left as it was.
            if ( wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong )
            {
                Duration = LoopTime;
            }
            else
            if ( animationClip != string.Empty )
            {
                AnimationClip clip = AffectedObject.animation.GetClip( animationClip );
                if ( clip )
                {
                    Duration = clip.length / playbackSpeed;
                }
            }
        }

        /// <summary>
        /// Plays an animation (Remember you should be using mecanim on these days)
        /// </summary>
        public override void FireEvent( )
        {
            if ( animationClip == string.Empty )
            {
                D.Log( "Attempting to play an animation on a GameObject but you haven't given the event an animation clip from USPlayAnimEvent::FireEvent" );
                return;
            }
            
            Animation animation = AffectedObject.GetComponent<Animation>();
            
            if ( !animation )
            {
                D.Log( "Attempting to play an animation on a GameObject without an Animation Component from USPlayAnimEvent.FireEvent" );
                return;
            }

            // The wrap mode is set before Play so that the clip starts with it.
            animation.wrapMode = wrapMode;
            animation.Play ( animationClip );
            AnimationState playAnimation = animation[ animationClip ];
            
            // If no state exists for the clip, the speed is not applied and TriggerDelegate is not
            // called.
            if ( !playAnimation )
            {
                return;
            }

            playAnimation.speed = playbackSpeed;
            
            // The delegate runs only after the clip has started and its speed is set.
            if ( TriggerDelegate != null )
            {
                TriggerDelegate();
            }
        }
        
        public override void EndEvent( )
        {
            if ( EndDelegate != null )
            {
                EndDelegate();
            }
        }

        public override void ProcessEvent( float deltaTime )
        {
            Animation animation = AffectedObject.GetComponent<Animation>();

            // Unlike FireEvent, this path adds a missing Animation component instead of giving up,
            // so scrubbing can still pose the object.
            if ( animationClip == string.Empty )
            {
                return;
            }
            if ( !animation )
            {
                D.LogError( "Trying to play an animation : " + animationClip + " but : " + AffectedObject + " doesn't have an animation component, we will add one, this time, though you should add it manually" );
                animation = AffectedObject.AddComponent <Animation>();
            }
            
            if ( animation[ animationClip ] == null )
            {
                D.LogError( "Trying to play an animation : " + animationClip + " but it isn't in the animation list." );
                return;
            }

            AnimationState playAnimation = animation[ animationClip ];
            
            // Right about now, we PROBABLY aren't playing
            if ( !animation.IsPlaying( animationClip ) )
            {
                animation.wrapMode = wrapMode;
                animation.Play ( animationClip );
            }

            playAnimation.speed = playbackSpeed;
            // The argument is used as a position within the clip, scaled by speed: 0.5 at
            // playbackSpeed 2 samples the pose at 1.0 seconds.
            playAnimation.time = deltaTime * playbackSpeed;
            // Enabling the state just long enough to Sample applies that exact pose. Disabling it
            // again stops the Animation component from advancing the clip by itself between
            // samples.
            playAnimation.enabled = true;
            animation.Sample();
            playAnimation.enabled = false;
        }

        public override void StopEvent( )
        {
            // Stop can run after the target has been destroyed, so the object is checked first.
            if ( !AffectedObject )
            {
                return;
            }

            Animation animation = AffectedObject.GetComponent<Animation>();
            if ( animation )
            {
                animation.Stop();
            }
        }
    }
}
