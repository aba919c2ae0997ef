/*
 * Declares the character contract plus two enums it uses: SpecialMaterialType lists material types
 * and PlayMode selects a playback mode. The interface mixes pose setting, animation control by
 * frames and actions, and per-slot special materials, and it exposes the underlying IActor
 * read-only. Reflectable, EnableHidenActorShow and SkipFrame are write-only, so callers cannot
 * read them back.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using com.talrerex.HurricaneXOL.Engine;

namespace com.talrerex.HurricaneXOL.Protocols {
    public enum SpecialMaterialType {
        DeflectGlow,
        PowerGlow,
        GreenGlow,
	    Darken,
        /// <summary>
        /// Max is the last member and has value 4, the count of the types before it.
        /// </summary>
        Max
    }

    public enum PlayMode {
        /// <summary>
        /// Pause is 0, so it is the default value of an unassigned PlayMode.
        /// </summary>
        Pause,
        PlayOnce,
        PlayLoop
    }

    public interface IGameCharacter{
        #region Properties
        int ID{ get; }
        bool Reflectable { set; }
        float HaltTime { get; set; }
        bool EnablePhantom { get; set; }
        bool EnableHPDisplay { get; set; }
        float HPValue { get; set; }
        float HPHeight { get; set; }
        bool EnableHidenActorShow { set; }
        int SkipFrame { set; }
        #endregion

        /// <summary>
        /// A loop range is given as a start and end frame, and GetLoopFrame returns the same pair
        /// through out parameters.
        /// </summary>
        void SetLoopAnimation(int startFrame,int endFrame);
        void SetEndAnimation(int endAnimation);
        void RemoveLoopAnimation();
        void GetLoopFrame(out int startFrame,out int endFrame);



        #region Functions
        void Release();
		IActor Actor{ get; }
        
        /// <summary>
        /// Takes two action IDs and a float blend between them.
        /// </summary>
        void SetAction( int actionID0, int actionID1, float blend );

        void SetLookAtAngle( float angle );	// 角色朝向	(0,2*PI)

        void CalcFrameData( float size, out FrameData frameData );

        void SetState( ref Vector3 pos, float xAngle, float size );

        void SetBorderFactor( Vector4 factor );

        /// <summary>
        /// Special materials are addressed by int slot: GetSpecialMaterial, AddSpecialMaterial and
        /// EnableSpecialMaterial act on one slot, while AddSpecialMaterials takes no slot and
        /// SetSpecialMaterialFactor applies a single factor.
        /// </summary>
        SpecialMaterialType GetSpecialMaterial( int slot );
        void AddSpecialMaterial( int slot, SpecialMaterialType type, bool enable );
        void AddSpecialMaterials( bool enable );
        void EnableSpecialMaterial( int slot, bool enable );
        void SetSpecialMaterialFactor( float factor );

        void ChangeSkin( string skinName );
        void PlayMotion( string motionID );

        void ChangePoseKeyIndex( string animationName, int[] poseindex, bool[] mirror, float[] rotation, int startframe, bool ismirror );
        void ChangeToFrame( int startframe );
        /// <summary>
        /// Takes its elapsed time as an int, unlike the float time values used elsewhere in these
        /// interfaces.
        /// </summary>
        void UpdateMotion( int passtime );
        void SetPlayMode( PlayMode playmode );
        void SetFrameDelay( int framedelay );
        void SetActionSpeed( float speed );
        int GetActionFrame();
        bool IsAnimationEnd();
       
        #endregion



    }

}
