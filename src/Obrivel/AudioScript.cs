/*
 * Plays the AudioSource's clip once after an optional delay. Then, unless auto-kill is off, it
 * returns the object to the pool or destroys it. OnEnable starts the play routine, and InitClip
 * sets the delay, removal mode and mute. The two smooth methods fill shared fade fields and start
 * a volume ramp that may end in the same removal.
 */
using UnityEngine;

namespace Obrivel
{
    public class AudioScript : MonoBehaviour
    {
        private AudioSource mySource;
        private AudioClip myClip;
        private float myDelay;
        private bool IsAutoKill = true;
        private bool IsDestroyMe = false;
        private bool IsPoolObj = false;

        private float StartVolume;
        private float TargetVolume;
        private float StartTime;
        private float TargetTime;



        void OnDestroy()
        {
            mySource = null;
            myClip = null;
        }

        void Awake()
        {
            mySource = GetComponent<AudioSource>();
            // Without a source or clip the object is removed at once; IsPoolObj is still false
            // here, so this destroys rather than pools.
            if (mySource == null)
            {
                DestroyMe();
                return;
            }
            myClip = mySource.clip;
            if (myClip == null)
            {
                Debug.LogWarning("Missing audio clip: " + gameObject.name);
                DestroyMe();
            }
        }

        void OnEnable()
        {
            StartCoroutine(PlayRoutine());
        }

        System.Collections.IEnumerator PlayRoutine()
        {
            // Playback always starts at least one frame after enabling, even with no delay.
            yield return null;
            if (myDelay > 0)
            {
                yield return new WaitForSeconds(myDelay);
            }

            mySource.Play();
            if (!IsAutoKill)
                yield break;

            yield return new WaitForSeconds(myClip.length);
            DestroyMe();
        }

        /// <summary>
        /// Must run before PlayRoutine reaches its first wait, since it reads the delay there.
        /// </summary>
        public void InitClip(float inDelay,bool inAutoKill=true,bool inPoolObj=false,bool inMute=false)
        {
            myDelay = inDelay;
            IsAutoKill = inAutoKill;
            IsPoolObj = inPoolObj;
            mySource.mute = inMute;
        }

        public void DestroyMe()
        {
            if (IsPoolObj)
            {
                ObjectPoolManager.DestroyPooled(gameObject);
            }
            else
            {
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// Fades from the current volume to zero over inDeadSec seconds, then removes the object.
        /// </summary>
        public void DestroyMeSmoothly(float inDeadSec=2)
        {
            StartVolume = mySource.volume;
            TargetVolume = 0;

            StartTime = 0;
            TargetTime = inDeadSec;
            IsDestroyMe = true;
            StartCoroutine(ProcessUpdateVolume());
        }

        /// <summary>
        /// Fades in from silence up to the volume the source had when called.
        /// </summary>
        public void UpdateMeSmoothly(float inSec=2)
        {
            StartVolume = 0;
            TargetVolume = mySource.volume;

            StartTime = 0;
            TargetTime = inSec;
            IsDestroyMe = false;
            StartCoroutine(ProcessUpdateVolume());
        }

        System.Collections.IEnumerator ProcessUpdateVolume()
        {
            // For a 2-second fade-out from 1.0, InverseLerp gives 0.25 after 0.5 s, so the volume
            // is 0.75. A TargetTime of 0 or less skips the loop, so a fading-out object is removed
            // at once.
            while (StartTime < TargetTime)
            {
                StartTime += Time.deltaTime;
                mySource.volume = Mathf.Lerp(StartVolume, TargetVolume, Mathf.InverseLerp(0, TargetTime, StartTime));
                yield return new WaitForFixedUpdate();
            }

            if (IsDestroyMe)
            {
                DestroyMe();
            }
        }
    }

}
