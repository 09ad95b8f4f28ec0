using System.Collections;
using UnityEngine;

namespace UnityStandardAssets.Utility
{
    /// <summary>
    /// This script destroys all particles after a time
    /// </summary>
    public class ParticleDestroy : MonoBehaviour
    {
        public bool reset;

        //longest start lifetime of the particle systems
        private float m_MaxLifetime;

        //should stop early
        private bool m_EarlyStop;

        //min and max duration
        public float minDuration = 8f;
        public float maxDuration = 10f;

        /// <summary>
        /// start this instance
        /// </summary>
        /// <returns></returns>
        private IEnumerator Start()
        {
            //get all particles in this instance
            //set max life time to life time of particle system in this instance

            ParticleSystem[] systems = GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem system in systems)
            {
                // The longest start lifetime decides how long to wait after stopping, so the last
                // emitted particles can fade before the object is removed.
                m_MaxLifetime = Mathf.Max(system.startLifetime, m_MaxLifetime);
            }

            //this particle stays for a time between max or min duration, unless stopped early

            float stopTime = Time.time + Random.Range(minDuration, maxDuration);
            // Waiting ends at a random time between minDuration and maxDuration, or earlier once
            // Stop has been called.
            while (Time.time < stopTime && !m_EarlyStop)
            {
                //give back control
                yield return null;
            }

            //stop all particle systems
            foreach (ParticleSystem system in systems)
            {
                // Stop halts emission while live particles carry on to the end of their life.
                system.Stop();
            }

            //tell all children to extinguish
            BroadcastMessage("Extinguish", SendMessageOptions.DontRequireReceiver);

            // wait for the max lifetime of any children particle systems
            //destroy gameobject

            yield return new WaitForSeconds(m_MaxLifetime);
            // Destroying the object removes every child system with it.
            Destroy(gameObject);
        }

        /// <summary>
        /// stop this instance
        /// </summary>
        public void Stop()
        {
            // The flag is checked only inside the wait loop, so it does nothing once that loop has
            // ended.
            this.m_EarlyStop = true;
        }
    }
}
