/*
 * Checks the audio layer through the running game: the database's sorted lists and existence
 * lookups, the cap on simultaneous copies of one effect, silence while effects are off, and music
 * starting once it is switched on. Each test begins with Play.Start or Play.Level, so saved prefs
 * are cleared first. A playing effect is counted as an AudioSource whose object is named after the
 * effect plus "_Sound".
 */
using System.Linq;
using Managers.Audio;
using UnityEngine;
using Xunit;

public class AudioTests
{
    [Fact]
    public void AudioDatabaseKeepsEntriesSortedAndIsFoundAmongLoadedObjects()
    {
        Play.Start();
        var db = AudioDatabase.FindAudioDatabase();
        Assert.Same(AudioManager.Instance.Db, db);
        var clip = AudioClip.Create("c", 44100, 1, 44100, false);
        db.AddSound("Aaa", clip);
        db.AddEnvironmentSound("Rain", clip);
        db.AddPlaylist("Boss");
        var boss = db.Playlists.First(p => p.Name == "Boss");
        db.AddPlaylistItem(boss, "b2", clip);
        db.AddPlaylistItem(boss, "b1", clip);
        // Index 0 shows the added name was placed by order, not appended.
        Assert.Equal("Aaa", db.SoundClips[0].Name);
        Assert.Equal(db.SoundClips.Select(s => s.Name).OrderBy(n => n, System.StringComparer.Ordinal), db.SoundClips.Select(s => s.Name));
        Assert.Equal(new[] { "Boss", "MainMenu", "MainTheme" }, db.Playlists.Select(p => p.Name));
        Assert.Equal(new[] { "Rain", "Wind" }, db.EnvironmentClips.Select(s => s.Name));
        // b2 was added first, so this order proves items are sorted inside a playlist too.
        Assert.Equal(new[] { "b1", "b2" }, boss.Sounds.Select(s => s.Name));
        Assert.True(db.SoundExists("Bonus") && db.PlaylistExists("Boss") && db.EnvironmentSoundExists("Rain") && db.PlaylistItemExists(boss, "b1"));
        Assert.False(db.SoundExists("Nope") || db.PlaylistExists("Nope") || db.EnvironmentSoundExists("Nope") || db.PlaylistItemExists(boss, "b3"));
    }

    static int Copies(string effect)
    {
        return GameObject.FindObjectsOfType<AudioSource>().Count(s => s.gameObject.name == effect + "_Sound");
    }

    [Fact]
    public void EffectsPlayUpToSimulPlayCountAndAmbientLoopsPlayOnTheirObject()
    {
        Play.Level();
        var ambient = Play.Find("Ambient").audio;
        Assert.True(ambient.isPlaying && ambient.loop);
        Assert.Equal("Wind", ambient.clip.name);
        // With the cap at 2, three FallSound calls in one frame give only two copies; half a
        // second later both are gone and a new call plays again.
        AudioManager.Instance.Db.SoundClips.First(s => s.Name == "Fall").SimulPlayCount = 2;
        for (int i = 0; i < 3; i++) SoundManager.Instance.FallSound();
        Host.Frame();
        Assert.Equal(2, Copies("Fall"));
        Game.Frames(0.5f);
        Assert.Equal(0, Copies("Fall"));
        SoundManager.Instance.FallSound();
        Host.Frame();
        Assert.Equal(1, Copies("Fall"));
    }

    [Fact]
    public void NothingPlaysWhileEffectsAreOff()
    {
        Play.Start();
        AudioManager.Instance.SoundsEnable = false;
        SoundManager.Instance.BonusSound();
        AudioManager.Instance.PlaySound("Bonus", Vector3.zero, -1);
        Host.Frame();
        Assert.Equal(0, Copies("Bonus"));
    }

    [Fact]
    public void MusicSwitchedOnAfterAStartWithoutItPlaysThePlaylistOfTheScene()
    {
        Play.Start();
        // Set after the first start, so the restart reads Music = 1, which keeps music off (as
        // JobTests shows); MusicEnable must then start the menu playlist without waiting a frame.
        PlayerPrefs.SetInt("Music", 1);
        Game.Start();
        Host.Frame();
        Assert.Null(Play.Find("Music_MainMenu"));
        AudioManager.Instance.MusicEnable = true;
        Assert.True(Play.Find("Music_MainMenu").audio.isPlaying);
    }
}
