/*
 * Serializable data holders for the audio database: an AudioItem pairs a name with a clip and a
 * simultaneous play limit, and an AudioPlaylist groups named items under a toggle flag.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AudioItem {
    public string Name;
    public AudioClip Clip;
    public int SimulPlayCount = 1; //alloweed simul play count

    public AudioItem(string name, AudioClip audioClip) {
        Name = name;
        Clip = audioClip;
    }
}

[System.Serializable]
public class AudioPlaylist {
    public string Name;
    public List<AudioItem> Sounds = new List<AudioItem>();
    public bool IsToggle = true;

    public AudioPlaylist(string name) {
        Name = name;
    }
}
