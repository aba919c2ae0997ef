/*
 * Exposes top-level game services: the save data, the achievement system, switches for the game
 * tip system, a world-to-screen conversion and a call to stop video recording.
 */
using Microsoft.Xna.Framework;

namespace com.talrerex.HurricaneXOL.Protocols
{
    public interface IGameFacade
    {
        #region Properties
		GameSaveData GameSaveData { get; }
        #endregion

        #region Functions

        //控制游戏系统主功能界面是否显示：
        //包括角色状态界面，主菜单系统，HPUI以及ScriptSync信息,连击，版本信息等等只要影响到业务流程的界面元素
        void ShowGameTipSystem(bool show);

        /// <summary>
        /// Unlike IGameCamera.GetScreenPosition, this takes the world coordinate by ref, so the
        /// Vector3 is not copied.
        /// </summary>
        void GetScreenPosition(ref Vector3 worldCoord,out Vector2 screenCoord);

        void SetGameTipSystemVisible(bool visible);

        void StopVideoRecordiing();

        IAchievment AchievmentSystem { get; }

        #endregion
    }
}
