/*
 * Plays all game audio from one persistent object: a music playlist on its own persistent
 * GameObject, one-shot and looping effects on temporary GameObjects, and ambient loops attached to
 * scene objects. Every clip is looked up by name in Db. Update times the current track and
 * switches to a different random track when the clip's length has passed. Effect copies are capped
 * per name through a list of names, and coroutines trim that list after each clip's length. The
 * music and sound flags are saved to PlayerPrefs and raise static events, and this class handles
 * the music event itself to pause, resume or restart the playlist.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Managers.Audio
{
    /// <summary>
    /// Класс отвечает за проигрывание звуков во время игры
    /// </summary>
    internal sealed class AudioManager : MonoBehaviour
    {
        #region Fields

        /// <summary>
        /// Set by the first Awake only; a later instance returns early and leaves this pointing at
        /// the first one.
        /// </summary>
        public static AudioManager Instance;

        private bool _musicEnable;
        private bool _soundsEnable;

        public AudioDatabase Db;

        private GameObject _music;
        private AudioPlaylist _playlist;
        /// <summary>
        /// Update advances tracks only in Play, and OnOffMusic reads this value to choose between
        /// toggling pause and rebuilding the music object.
        /// </summary>
        private AudioState _state = AudioState.Stop;

        /// <summary>
        /// Holds one entry per effect copy still sounding; PlaySound counts the entries for a name
        /// against its SimulPlayCount.
        /// </summary>
        private List<string> _playedSoundClips = new List<string>();
        public float MusicVolume = 0.6f;
        /// <summary>
        /// Update applies this at every track change, so only a playlist's first track plays at
        /// MusicVolume.
        /// </summary>
        public float MinMusicVolume = 0.3f;

        private float _trackLength;
        private int _trackIndex;

        public static event Action<bool> OnMusicOptionChange;
        public static event Action<bool> OnSoundsOptionChange;
        private int lastLevel;


        #endregion

        #region Properies

        public bool MusicEnable
        {
            get { return _musicEnable; }
            set
            {
                // Assigning the current value does nothing, so the event fires and PlayerPrefs is
                // written only on a real change.
                if (value != _musicEnable)
                {
                    _musicEnable = value;
                    MusicOptionChange(value);
                    PlayerPrefs.SetInt("MusicEnable", value ? 1 : 0);
                }
            }
        }

        public bool SoundsEnable
        {
            get { return _soundsEnable; }
            set
            {
                if (value != _soundsEnable)
                {
                    // The field is set before the event fires, so SetEnvironmentSound called from
                    // a handler already passes its SoundsEnable check.
                    _soundsEnable = value;
                    SoundsOptionChange(value);
                    PlayerPrefs.SetInt("SoundsEnable", value ? 1 : 0);
                }
            }
        }

        #endregion

        #region Methods

        private void Awake()
        {
            if (Instance != null)
                return;
            DontDestroyOnLoad(gameObject);
            Instance = this;
            lastLevel = Application.loadedLevel;
            // A stored 0, which includes a missing key, means enabled.
            _musicEnable = PlayerPrefs.GetInt("Music") == 0;
            _soundsEnable = PlayerPrefs.GetInt("SoundFx") == 0;
            OnMusicOptionChange -= OnOffMusic;
            OnMusicOptionChange += OnOffMusic;
        }

        public void InitSound()
        {
            // the music keeps playing when switching between levels 0 and 1.
            if (!((lastLevel == 0 && Application.loadedLevel == 1)
                || (lastLevel == 1 && Application.loadedLevel == 0)))
            {
                // Example: going from level 3 to level 0 starts MainMenu, and going from level 3
                // to level 2 restarts MainTheme from its first track.
                if (Application.loadedLevel==0||Application.loadedLevel==1)
                {
                    PlayPlaylist("MainMenu");
                }
                else
                {
                     PlayPlaylist("MainTheme");
                }
            }
            lastLevel = Application.loadedLevel;
        }

        private void OnDestroy()
        {
            // The event is static and outlives this object, so the handler has to be removed here.
            OnMusicOptionChange -= OnOffMusic;
        }

        private void OnOffMusic(bool obj)
        {
            // The argument is not read; the current state alone decides. Playing music is paused
            // and paused music resumes. With no music object, a selected playlist is rebuilt and
            // started, as happens after PlayPlaylist ran while music was off.
            if (_state == AudioState.Play ||
                (_state == AudioState.Pause && _music != null))
            {
                PausePlaylist();
            }
            else
            {
                if (_playlist != null)
                {
                    StopPlaylist();
                    PlayCurrentPlaylist();
                }
            }
        }

        private void Ini()
        {
        }

        private void Update()
        {
            if (_state != AudioState.Play)
                return;

            _trackLength += Time.deltaTime;
            // No looping is set on the source, so the clip stops at its end, and this time check
            // starts the next one.
            if (_music != null && _trackLength > _music.audio.clip.length)
            {
                _music.audio.volume = MinMusicVolume;
                var newTrackIndex = _trackIndex;
                // With one track the index stays and the same clip restarts. Otherwise
                // Random.Range excludes its upper bound and the loop rerolls until the index
                // differs; for example, 3 tracks at index 0 give 1 or 2.
                if (_playlist.Sounds.Count != 1)
                    while (newTrackIndex == _trackIndex)
                        newTrackIndex = UnityEngine.Random.Range(0, _playlist.Sounds.Count);
                _trackIndex = newTrackIndex;
                _trackLength = 0;
                _music.audio.Stop();
                _music.audio.clip = _playlist.Sounds[_trackIndex].Clip;
                _music.audio.Play();
            }
        }

        /// <summary>
        /// PlaySound uses this overload. A float fourth argument selects it, because a float does
        /// not convert implicitly to the other overload's int minDistance.
        /// </summary>
        private void AddAudioSource(GameObject obj, AudioClip clip, bool loop, float volume = 1f)
        {
            var au = obj.AddComponent<AudioSource>();
            au.clip = clip;
            au.loop = loop;
            au.volume = volume;
            au.dopplerLevel = 0;
        }

        /// <summary>
        /// Used for ambient loops so they are heard from minDistance out to maxDistance.
        /// </summary>
        private void AddAudioSource(GameObject obj, AudioClip clip, bool loop, int minDistance = 1,
            int maxDistance = 100,
            float volume = 1f)
        {
            var au = obj.AddComponent<AudioSource>();
            au.clip = clip;
            au.loop = loop;
            au.minDistance = minDistance;
            au.maxDistance = maxDistance;
            au.volume = volume;
            au.dopplerLevel = 0;
        }

        /// <summary>
        /// Играет звук из данных БД
        /// </summary>
        /// <param name="name">   
        /// Имя для поиска. Пустая строка игнорируется.
        /// </param>
        /// <param name="position">
        /// Позиция звука
        /// </param>
        /// <param name="volume">
        /// Громкость
        /// </param>
        public void PlaySound(string name, Vector3 position, float volume = 1f)
        {
            // Only the empty string is skipped here; a null name still goes on to the lookup.
            if (name == string.Empty)
            {
                return;
            }

            if (!Db)
                return;

            if (!SoundsEnable)
                return;

            var sound = Db.SoundClips.FirstOrDefault(x => x.Name == name);

            if (sound != null)
            {
                // Example: with SimulPlayCount 2, a third call for the same name within one clip
                // length returns silently. Once the first copy's length has passed, its entry is
                // removed and a new copy may start.
                if (_playedSoundClips.Count(clip => clip == name) >= sound.SimulPlayCount)
                    return;

                _playedSoundClips.Add(name);
                StartCoroutine(RemoveSoundFromList(name, sound.Clip.length));
                var go = new GameObject();
                go.name = name + "_Sound";
                go.transform.position = position;
                AddAudioSource(go, sound.Clip, false, volume);
                Destroy(go, sound.Clip.length);
                go.audio.Play();
            }
            else
            {
                Debug.LogWarning("Sound " + name + " not found");
            }
        }

        /// <summary>
        /// Looping overload: the source is destroyed after count clip lengths, so count 3 of a 0.5
        /// s clip lasts 1.5 s. Count -1 is never destroyed here, and 0 plays nothing. Its cap entry
        /// still clears after one clip length.
        /// </summary>
        public void PlaySound(string name, Vector3 position, int count, float volume = 1f)
        {
            if (!Db)
                return;

            if (!SoundsEnable)
                return;

            if (count == 0)
                return;

            var sound = Db.SoundClips.FirstOrDefault(x => x.Name == name);

            if (sound != null)
            {
                if (_playedSoundClips.Count(clip => clip == name) >= sound.SimulPlayCount)
                    return;

                _playedSoundClips.Add(name);
                StartCoroutine(RemoveSoundFromList(name, sound.Clip.length));
                var go = new GameObject();
                go.name = name + "_Sound";
                go.transform.position = position;
                AddAudioSource(go, sound.Clip, true, volume);
                if (count != -1)
                    Destroy(go, sound.Clip.length * count);
                go.audio.Play();
            }
            else
            {
                Debug.LogWarning("Sound not found");
            }
        }


        /// <summary>
        /// Removes only one matching entry, so overlapping copies of a name each free their own
        /// slot.
        /// </summary>
        private IEnumerator RemoveSoundFromList(string name, float time)
        {
            yield return new WaitForSeconds(time);
            _playedSoundClips.Remove(name);
        }

        /// <summary>
        /// Проигрывает треки из БД
        /// </summary>
        /// <param name="name">
        /// имя плейлиста
        /// </param>
        public void PlayPlaylist(string name)
        {
            if (!Db)
                return;
            StopPlaylist();

            // Stored even while music is off, so OnOffMusic can start it later; an unknown name
            // stores null.
            _playlist = Db.Playlists.FirstOrDefault(x => x.Name == name);

            if (!MusicEnable)
                return;

            PlayCurrentPlaylist();
        }

        private void PlayCurrentPlaylist()
        {
            if (_playlist != null && _playlist.Sounds.Count > 0)
            {
                // The object survives scene loads until StopPlaylist destroys it.
                _music = new GameObject("Music_" + _playlist.Name);
                DontDestroyOnLoad(_music);

                _music.AddComponent<AudioSource>();
                // Every playlist starts on its first track; only the later tracks are random.
                _trackIndex = 0;
                _music.audio.clip = _playlist.Sounds[0].Clip;
                _music.audio.volume = MusicVolume;

                _music.audio.Play();
                _state = AudioState.Play;
                _trackLength = 0;
            }
            else
            {
                Debug.LogWarning("Playlist not found");
            }
        }

        public void PausePlaylist()
        {
            // Play becomes Pause and Pause becomes Play; Stop is left as it is.
            if (_music && _music.audio)
            {
                if (_state == AudioState.Play)
                {
                    _state = AudioState.Pause;
                    _music.audio.Pause();
                }
                else if (_state == AudioState.Pause)
                {
                    _state = AudioState.Play;
                    _music.audio.Play();
                }
            }
        }

        public void StopPlaylist()
        {
            if (_music)
            {
                _state = AudioState.Stop;
                _music.audio.Stop();
                Destroy(_music);
            }
        }

        #endregion

        /// <summary>
        /// Проигрывание звука окружения
        /// </summary>
        /// <param name="name">Имя из базы</param>
        /// <param name="minDistance">Минимальная дистанция</param>
        /// <param name="maxDistance">Дистанция слышимости</param>
        /// <param name="go">Игровой объект</param>
        /// <param name="volume">Громкость</param>
        public void SetEnvironmentSound(string name, int minDistance = 1, int maxDistance = 100, GameObject go = null,
            float volume = 1f)
        {
            if (!Db)
                return;

            if (!SoundsEnable)
                return;

            if (!go || string.IsNullOrEmpty(name))
                return;

            var sound = Db.EnvironmentClips.FirstOrDefault(x => x.Name == name);

            if (sound != null)
            {
                // An existing source on go is reused as it is, so its clip, range and volume stay
                // unchanged and only Play is called.
                var source = go.GetComponent<AudioSource>();

                if (!source)
                {
                    AddAudioSource(go, sound.Clip, true, minDistance, maxDistance, volume);
                }

                go.audio.Play();
            }
            else
            {
                Debug.LogWarning("Environment sound not found");
            }
        }

        public static void MusicOptionChange(bool enable)
        {
            // Copied to a local so that a handler removed between the null check and the call
            // cannot lead to a null invocation.
            Action<bool> handler = OnMusicOptionChange;
            if (handler != null) handler(enable);
        }

        public static void SoundsOptionChange(bool enable)
        {
            Action<bool> handler = OnSoundsOptionChange;
            if (handler != null) handler(enable);
        }
    }
}
