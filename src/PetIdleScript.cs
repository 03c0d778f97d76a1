/*
 * Cycles a Spine skeleton through idle animations on a timer. Each time the countdown runs out,
 * Update either follows the current entry's nextAnimName chain or, when there is none, picks a
 * random entry from RandomAnimList, then plays it and sets a new countdown. Entries with a fixed
 * animTime hold for that long; entries with zero animTime hold for a random span and notify
 * OnChangeAnim.
 */
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

public class PetIdleScript : MonoBehaviour
{
    public List<AnimName> RandomAnimList;
    public List<AnimName> NextAnimList;
    public float idletimeMax = 5f;
    public float idletimeMin = 2f;
    /// <summary>
    /// Starts small so the first animation is chosen almost at once.
    /// </summary>
    float idleTimeStamp = 0.1f;
    public System.Action OnChangeAnim;

    AnimName CurAnimName = null;
    SkeletonAnimation _skAnim;

    SkeletonAnimation SKAnim
    {
        get
        {
            return _skAnim ?? (_skAnim = GetComponent<SkeletonAnimation>());
        }
    }
    void Update()
    {
        idleTimeStamp -= Time.deltaTime;
        if (idleTimeStamp <= 0)
        {
            if (CurAnimName != null)
            {
                var nextanimname = CurAnimName.nextAnimName;
                CurAnimName = null;

                if (!string.IsNullOrEmpty(nextanimname))
                {
                    for (int i = 0; i < NextAnimList.Count; i++)
                    {
                        if (NextAnimList[i].animName.Equals(nextanimname))
                        {
                            CurAnimName = NextAnimList[i];
                            break;
                        }
                    }

                    // A next name not found in NextAnimList becomes a bare entry: zero animTime,
                    // not looping, with no follow-up.
                    if (CurAnimName == null)
                    {
                        CurAnimName = new AnimName();
                        CurAnimName.animName = nextanimname;
                    }
                }
            }

            if (CurAnimName == null)
            {
                // RandomAnimList must be non-empty here, since the int overload never returns
                // Count.
                int _randomchar = Random.Range(0, RandomAnimList.Count);
                CurAnimName = RandomAnimList[_randomchar];
            }

            if (SKAnim != null)
            {
                // If the chosen animation is already playing, the timer is set to zero so the next
                // frame resolves the entry's follow-up or a new random pick.
                if (string.IsNullOrEmpty(SKAnim.AnimationName) || !SKAnim.AnimationName.Equals(CurAnimName.animName))
                {
                    // Zero animTime means a random hold, e.g. 2 to 5 seconds with the defaults;
                    // otherwise the fixed time is used.
                    idleTimeStamp = CurAnimName.animTime == 0 ? UnityEngine.Random.Range(idletimeMin, idletimeMax) : CurAnimName.animTime;
                    SKAnim.PlayAnim(CurAnimName.animName, 1, CurAnimName.isLoop);

                    if (OnChangeAnim != null && CurAnimName.animTime == 0)
                    {
                        OnChangeAnim();
                    }
                }
                else
                    idleTimeStamp = 0;
            }
            else
                idleTimeStamp = 0;
            
        }

    }

    [System.Serializable]
    public class AnimName
    {
        public string animName;
        public string nextAnimName;
        public float animTime;
        public bool isLoop;

    }
}
