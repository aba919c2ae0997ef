/*
 * Declares the listener-position choice and a sound handle. The handle carries three read-only
 * flags whose names match the bool arguments of IGameEventHandler2.CreateSound. It offers play,
 * stop, volume and speed calls plus a setter for 3D position and velocity.
 */
using Microsoft.Xna.Framework;

namespace com.talrerex.HurricaneXOL.Protocols
{
    public enum SoundListenerPos
    {
        /// <summary>
        /// 对于2D声音，听者位置无关紧要，3D声音将以角色作为听者
        /// </summary>
        Actor,

        /// <summary>
        /// 对于3D声音，以位置中点作为听者，其他类型声音没有多大变化
        /// </summary>
        Center,

        /// <summary>
        /// 听者位置重合于camera方位
        /// </summary>
        Camera,
    }

    public interface IGameSound
    {
        #region Properties
        bool IsPlaying { get; }
        bool EnablePlaySpeedChange{ get; }
        bool EnableFixedPlay{ get; } // 比如fast-forward
        bool FullDynamicSound { get; }
        #endregion

        #region Functions
        void Release();
        void Play();
        bool Play(string name);
        void Stop();
        /// <summary>
        /// Position and velocity are ref Vector3 values, the same pair IGameListener.SetState takes
        /// besides its angles.
        /// </summary>
        void SetState( ref Vector3 position, ref Vector3 velocity );
        void SetVolume( float volume );
        void SetPlaySpeed( float speed );
        #endregion
    }
}
