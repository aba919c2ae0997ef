/*
 * Declares a music track handle with play, stop, pause, resume, volume and release calls and two
 * read-only state flags. Play by name returns a bool, while the parameterless Play returns
 * nothing.
 */
namespace com.talrerex.HurricaneXOL.Protocols
{
    public interface IGameMusic
    {
        #region Properties
        bool IsPlaying { get; }
        bool IsPaused { get; }
        #endregion

        #region Functions
        void Release();
        bool Play(string name);
        void Play();
        void Stop();
        void SetVolume( float volume );
        void Pause();
        void Resume();
        #endregion
    }
}
