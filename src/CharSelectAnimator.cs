using UnityEngine;
using System.Collections.Generic;

public class CharSelectAnimator : Script
{
    Animation thisAnimation;
    List<AnimationState> ac = new List<AnimationState>();

    public void Start()
    {
        thisAnimation=GetComponentInChildren<Animation>();

        // The list is only filled once, so calling Start again when the character is toggled back
        // on does not add every state a second time.
        if(ac.Count<1){//prevent duplicate list entries on toggle
            foreach(AnimationState state in thisAnimation){//add all animations
                ac.Add(state);
                state.wrapMode = WrapMode.Loop;//make sure animations loop
            }
        }

        // Plays the default clip, so the object needs an Animation with a clip assigned.
        thisAnimation.Play(thisAnimation.clip.name);
    }
}
