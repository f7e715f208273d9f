/*
 * A ScriptableObject asset that holds three lists of named sound entries: single sounds, playlists
 * of sounds, and environment sounds. Each Add method appends a new entry and then replaces the
 * list with a copy sorted by Name, so the lists stay alphabetical. Add does not reject a repeated
 * name. The matching Exists methods do a linear name search, so callers can check for a duplicate
 * before adding. FindAudioDatabase locates an already loaded instance through Resources.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class AudioDatabase : ScriptableObject {

	[SerializeField]
    public List<AudioItem> SoundClips;

	[SerializeField]
	public List<AudioPlaylist> Playlists;

	[SerializeField]
	public List<AudioItem> EnvironmentClips;

	GameObject _music;

	#region Getters and Setters
	public void AddSound(string name, AudioClip clip)
	{
		SoundClips.Add(new AudioItem(name, clip));

		// OrderBy is a stable sort, so entries with equal names keep their insertion order, and
		// the field now points to a new list instead of the one that was appended to.
		SoundClips = SoundClips.OrderBy(x => x.Name).ToList();
	}

	public bool SoundExists(string name)
	{
		var found = SoundClips.FirstOrDefault(x => x.Name == name);

		return found != null;
	}

	public void AddEnvironmentSound(string name, AudioClip clip)
	{
		EnvironmentClips.Add(new AudioItem(name, clip));

		EnvironmentClips = EnvironmentClips.OrderBy(x => x.Name).ToList();
	}
	
	public bool EnvironmentSoundExists(string name)
	{
		var found = EnvironmentClips.FirstOrDefault(x => x.Name == name);
		
		return found != null;
	}

	public void AddPlaylist(string name)
	{
		Playlists.Add(new AudioPlaylist(name));

		Playlists = Playlists.OrderBy(x => x.Name).ToList();
	}

	public bool PlaylistExists(string name)
	{
		var found = Playlists.FirstOrDefault(x => x.Name == name);

		return found != null;
	}

	public bool PlaylistItemExists(AudioPlaylist audioPlaylist, string name)
	{
		var found = audioPlaylist.Sounds.FirstOrDefault(x => x.Name == name);
		
		return found != null;
	}

	public void AddPlaylistItem(AudioPlaylist audioPlaylist, string name, AudioClip clip)
	{
		audioPlaylist.Sounds.Add(new AudioItem(name, clip));
		
		audioPlaylist.Sounds = audioPlaylist.Sounds.OrderBy(x => x.Name).ToList();
	}	

	#endregion

	/// <summary>
	/// finds the audio database
	/// this is used mainly for the editor code (sound studio)
	/// but it is also used when getting sounds to play via SoundManager
	/// </summary>
	/// <returns>The audio database.</returns>
	public static AudioDatabase FindAudioDatabase()
	{
		// FindObjectsOfTypeAll also returns loaded assets that are not in a scene. If several
		// databases are loaded, the first in the array is returned. If none is loaded, null is
		// returned.
		Object[] results = Resources.FindObjectsOfTypeAll(typeof(AudioDatabase));
		
		if (results != null && results.Length > 0)
		{
			return results[0] as AudioDatabase;
		}
		return null;
	}
}
