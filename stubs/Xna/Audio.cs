// Stand-in for the XNA Framework 3.1 audio engine, listener and emitter. No audio device is
// opened and no sound is played: the engine keeps the settings file it was given.
namespace Microsoft.Xna.Framework.Audio
{
    public class AudioEngine
    {
        private readonly string _settingsFile;

        public AudioEngine(string settingsFile)
        {
            _settingsFile = settingsFile;
        }

        public string SettingsFile
        {
            get { return _settingsFile; }
        }
    }

    public class AudioListener
    {
    }

    public class AudioEmitter
    {
    }
}
