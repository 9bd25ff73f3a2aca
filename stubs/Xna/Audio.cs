// Stand-in for XNA 3.1: silent audio. The banks take their file names and read nothing; a cue is
// playing from Play until Stop.
namespace Microsoft.Xna.Framework.Audio
{
    public enum AudioStopOptions { AsAuthored }

    public class AudioEngine : IDisposable
    {
        public AudioEngine(string settingsFile) { }

        public void Update() { }
        public void Dispose() { }
    }

    public class WaveBank : IDisposable
    {
        public WaveBank(AudioEngine audioEngine, string nonStreamingWaveBankFilename) { }

        public void Dispose() { }
    }

    public class SoundBank : IDisposable
    {
        public SoundBank(AudioEngine audioEngine, string filename) { }

        public Cue GetCue(string name) => new Cue();
        public void PlayCue(string name) => GetCue(name).Play();
        public void Dispose() { }
    }

    public class Cue : IDisposable
    {
        public bool IsPlaying { get; private set; }

        public void Play() => IsPlaying = true;
        public void Stop(AudioStopOptions options) => IsPlaying = false;
        public void Dispose() { }
    }
}
