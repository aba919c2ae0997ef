/*
 * Declares the camera contract the rest of the game talks to. It offers read-only pose values such
 * as Position and Direction, settable tuning values, and methods that convert between world and
 * screen space, switch camera modes and run scripted director sequences. Vector3 and Vector2
 * arguments passed by ref are not copied. Every implementation must assign its out parameters
 * before returning. Conversion and visibility queries report success through a bool and put their
 * coordinates in the out parameters.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using com.talrerex.HurricaneXOL.Engine;
using Engine;

namespace com.talrerex.HurricaneXOL.Protocols {
    public interface IGameCamera{
        #region Properties

        float Direction{ get; }
        Vector3 Position{ get; }
        /// <summary>
        /// Write-only through this interface, so callers cannot read back the height they set.
        /// </summary>
        float TargetHeight{ set; }
        float AspectRatio{ get; set; }
        Vector2 Offset{ get; }
        float ZoomFactor{ get; }
        int FightTargetID{ get; set; }

        float BossHeight { get; set; }
        float BaseHeight { get; set; }

        bool IsInFocus { get; }

        #endregion

        #region Functions
        void EnableFocusTarget( float focusFactor, float focusHeight );
        void DisableFocus( float focusRecoverFactor );
        void ToggleFightCamera(bool enableAdjust, int adjustId);

        void SetMultiplayerAdjust(float fovRatio);

        void SetState( ref Vector3 pos, ref Vector3 angle );
        
        void SetFieldOfView(float fov);
        
        void GetScreenPosition( Vector3 pos, out Vector2 screenPos );

        /// <param name="pos">场景屏幕坐标</param>
        /// <param name="height">世界平面高度，默认为0，表示地平面</param>
        bool GetSpacePosition( ref Vector2 pos, float height, out Vector3 coordinate );

        /// <summary>
        /// Both overloads return their screen coordinates as ints, and the second adds a float
        /// factor ahead of the out pair.
        /// </summary>
        bool TestScreenPosition( Vector3 pos, out int screenX, out int screenY );
        bool TestScreenPosition( Vector3 pos, float factor, out int screenX, out int screenY );

        /// <summary>
        /// The second overload inserts a zoomFactor ahead of radius and height, so positional
        /// arguments shift by one between the two.
        /// </summary>
        bool IsInCameraSight( ref Vector3 pos, float radius, float height );
        bool IsInCameraSight( ref Vector3 pos, float zoomFactor, float radius, float height );
        
        /// <summary>
        /// The two SetMode overloads pick the camera solution either by its string name or by its
        /// int index, and both report through a bool.
        /// </summary>
        bool SetMode( GameCameraMode mode, string solutionName, float transitionTime );
        bool SetMode( GameCameraMode mode, int solutionIndex, float transitionTime );

        void SetTargetPosition( ref Vector3 pos );

        void SetZoomFactor(float zoomFactor);

        void SetOffset( Vector2 offset );
        void SetRotationOffset( float rotationOffset );

        /// <summary>
        /// Director members form one group: SetDirectorCamera takes a file name,
        /// UpdateDirectorCamera takes a time step, SkipDirectorCamera takes a fade-out time, and
        /// DirectorModeDone is read-only.
        /// </summary>
        void UpdateDirectorCamera(float deltaTime);
        void SkipDirectorCamera(float fadeoutTime);
        void SetDirectorCamera(string fileName);
        bool DirectorModeDone { get; }

        bool CharacterLightFollowCamera { get; set; }
        void RefreshCharacterLight();
        Vector3 GetCamDirection();

        /// <summary>
        /// Both get and set are exposed, so callers can replace the hook as well as read it.
        /// </summary>
        Func1<float, bool> UpdateHook { get; set; }

        /// <summary>
        /// The two RebuildSolution overloads share a platform name and differ only in whether the
        /// groups are PlatformCameraGroup or FreeModeCameraGroup arrays.
        /// </summary>
        void RebuildSolution(string platformName, PlatformCameraGroup[] cameraGroup);
        void RebuildSolution(string platformName, FreeModeCameraGroup[] cameraGroup);

        void ClearSolutions();
        /// <summary>
        /// use in difference platform
        /// </summary>
        /// <param name="platform">.Independent,.OnLive,.WindowsGame,.X360</param>
        void SetPlatform(string platform);

        #endregion
    }
}
