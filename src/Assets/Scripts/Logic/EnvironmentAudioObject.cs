/*
 * Attaches a looping ambient sound from the audio database to this object on Start and keeps it in
 * step with the sound setting. Turning sounds on restarts it, and turning them off stops it.
 * Editor gizmos show its near and far ranges.
 */
using Managers.Audio;
using UnityEngine;

namespace Assets.Scripts.Logic
{
    public class EnvironmentAudioObject : MonoBehaviour
    {
        public string SoundName;

        public int Distance;

        public int MinDistance = 1;

        // Use this for initialization
        private void Start()
        {
            SetAudioSettings();
        }

        private void SetAudioSettings()
        {
            if (AudioManager.Instance)
            {
                AudioManager.Instance.SetEnvironmentSound(SoundName, MinDistance, Distance, transform.gameObject);
                // Subscribes only if the manager existed at Start; otherwise the object stays
                // silent and ignores later setting changes.
                AudioManager.OnSoundsOptionChange += SoundsOptionChanged;
            }
        }

        private void SoundsOptionChanged(bool obj)
        {
            if (obj)
            {
                AudioManager.Instance.SetEnvironmentSound(SoundName, MinDistance, Distance, transform.gameObject);
            }
            else
            {
                if (audio != null)
                    audio.Stop();
            }
        }

        void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(transform.position, MinDistance);
            Gizmos.color = Color.blue;
            Gizmos.DrawWireSphere(transform.position, Distance);

            Gizmos.color = Color.white; // for the rest of the gizmos
        }

        private void OnDestroy()
        {
            AudioManager.OnSoundsOptionChange -= SoundsOptionChanged;
        }
    }
}
