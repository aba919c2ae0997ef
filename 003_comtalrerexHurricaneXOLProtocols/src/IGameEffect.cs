/*
 * Declares the effect contract. An effect is created, swapped to another effect by name, started
 * and stopped, placed in the world or attached to a character bone, and released. The four
 * SetState overloads accept either a position with an optional angle and size or a full Matrix
 * transform.
 */
using Microsoft.Xna.Framework;

using com.talrerex.HurricaneXOL.Engine;

namespace com.talrerex.HurricaneXOL.Protocols {
    public interface IGameEffect{
        #region Properties
        #endregion
        
        #region Functions
        void Release();
        bool ChangeTo(string newEffect, bool startImmediately);
        void Activate(); // same to start
        void Deactivate();

        bool IsActive{ get; }
        bool IsValid { get; }
        IActor Actor{ get; }

        void SetState( ref Vector3 pos, float angle, float size );
        void SetState( ref Vector3 pos, float angle );
        void SetState( ref Vector3 pos );
        void SetState( ref Matrix transform );
        
        // 附在角色身上，闪耀在骨骼点
        void AttachTo( IGameCharacter gameCharacter, string boneName );

        #endregion
    }
}
