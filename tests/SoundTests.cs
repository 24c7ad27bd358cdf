/*
 * Plays the tone from the archive for half a second and checks that the play clock advances only
 * while playing. It then checks that the spectrum stays zero until enabled, peaks at bin 24 once
 * enabled, and is left untouched after being disabled.
 */
using System.Linq;
using System.Threading;
using Sound;
using Xunit;

public class SoundTests
{
    [Fact]
    public void MusicPlaysAgainstTheClockAndItsSpectrumPeaksAtTheTone()
    {
        Archive.Use();
        var music = new MusicPlayer("Music\\tone.mp3");
        Assert.Equal(0f, music.GetMilliSeconds());
        music.Start();
        Thread.Sleep(500);
        music.Stop();
        float played = music.GetMilliSeconds();
        Assert.InRange(played, 400, 1000);
        Thread.Sleep(200);
        // After Stop, the clock must hold still.
        Assert.Equal(played, music.GetMilliSeconds());

        music.UpdateSpectrum();
        Assert.All(music.Spectrum, v => Assert.Equal(0f, v));
        music.EnableSpectrum();
        music.UpdateSpectrum();
        // The tone is 24 * 44100 / 1024 Hz: bin 24.
        Assert.Equal(24, System.Array.IndexOf(music.Spectrum, music.Spectrum.Max()));
        music.DisableSpectrum();
        music.Spectrum[24] = -1;
        music.UpdateSpectrum();
        // Once disabled, UpdateSpectrum leaves the -1 sentinel in place.
        Assert.Equal(-1f, music.Spectrum[24]);
    }
}
