/*
 * Adds a loop fader to an object and checks its source volume over game time. The source stays
 * silent until Play is set, then reaches the 0.8 set on its source. It goes back to silence after
 * Play is cleared, while the source keeps playing.
 */
using UnityEngine;
using Xunit;

public class AudioTests : GameTest
{
    [Fact]
    public void LoopFaderWarmsUpToTheSourceVolumeThenCoolsToSilenceWhileTheLoopKeepsPlaying()
    {
        AudioLoopFader fader = null;
        EngineHost.Build(() =>
        {
            fader = SoundUtils.AddLoopFader(new GameObject("hum"), EngineHost.Clip("hum", 0.5f), true, 1f, 2f);
            fader.loopingSource.volume = 0.8f;
        });
        EngineHost.Run(0.5f);
        Assert.Equal(0f, fader.loopingSource.volume, 3);
        fader.Play = true;
        EngineHost.Run(2f);
        Assert.Equal(0.8f, fader.loopingSource.volume, 2);
        fader.Play = false;
        EngineHost.Run(3f);
        Assert.Equal(0f, fader.loopingSource.volume, 2);
        // Fading out lowers only the volume, so the looping source is expected still to be
        // playing.
        Assert.True(fader.loopingSource.isPlaying);
    }
}
