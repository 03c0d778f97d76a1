using UnityEngine;
using System.Collections;

namespace Obrivel
{
    /// <summary>
    /// One-shot effect that plays its child particle system once and then returns itself to the
    /// object pool after its lifetime.
    /// </summary>
    public class PlayVfxObject : MonoBehaviour
    {
        ParticleSystem MyParticle;

        float duration = 1.0f;

        void Awake()
        {
            MyParticle = GetComponentInChildren<ParticleSystem>();
        }

        // Use this for initialization
        void OnEnable()
        {
            // Each use starts from the particle's duration, or 1 second without a particle system,
            // unless SetLifeTime overrides it.
            duration = MyParticle != null ? MyParticle.duration : 1.0f;
            StartCoroutine(PlayRoutine());
        }

        IEnumerator PlayRoutine()
        {
            yield return null;

            if (MyParticle != null)
            {
                MyParticle.Play();
            }

            yield return new WaitForSeconds(duration);
            DestroyMe();
        }

        void DestroyMe()
        {
            ObjectPoolManager.DestroyPooled(gameObject);
        }

        /// <summary>
        /// Only takes effect if called before PlayRoutine reaches its wait, since the wait length is read
        /// once there.
        /// </summary>
        public void SetLifeTime(float inTime)
        {
            duration = inTime;
        }
    }
}
