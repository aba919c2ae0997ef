// Stand-in for the XNA Framework 3.1 audio engine, listener and emitter. No audio device is
// opened, no settings file is read and no sound is played.
namespace Microsoft.Xna.Framework.Audio
{
    public class AudioEngine
    {
        public AudioEngine(string settingsFile)
        {
        }
    }

    public class AudioListener
    {
    }

    public class AudioEmitter
    {
    }
}
