using UnityEngine;
using Xunit;

/// <summary>The options' music switch as a night holds it: the night's music goes silent with it.</summary>
public class NightMusicTests : NightWorld
{
    [Fact]
    public void MusicSwitchedOffMutesTheNightsMusic()
    {
        LoadNight();
        var music = ((StreamingSoundManager)Object.FindObjectOfType(typeof(StreamingSoundManager))).GetComponents<AudioSource>();
        GameConfiguration.enableAudioBgm = false;
        Engine.Step();
        Assert.All(music, source => Assert.True(source.mute));
        GameConfiguration.enableAudioBgm = true;
        Engine.Step();
        Assert.All(music, source => Assert.False(source.mute));
    }
}
