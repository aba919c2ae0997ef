/*
 * Gathers the services the game logic calls into: game-flow notifications, factories for
 * characters, effects, sounds and music, and accessors for the camera, weather, shop, UI, listener
 * and input manager. Many of the other interfaces here are reached through it as return types.
 * Effects can be created without triggering or created and triggered, and both forms have RPC
 * variants that also take an int node ID. Assert receives an Exception object rather than a
 * condition.
 */
using System;
using com.talrerex.HurricaneXOL.Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace com.talrerex.HurricaneXOL.Protocols {
    public interface IGameEventHandler2 {
        void Assert( Exception err );

        #region game flow controller
        void GameStart();
        void GamePause();
        void GameOver();
        void OpenTutorial( GameTutorialType tutorialType );
        void OnShowPauseTip( string desc, bool firstgetMyArmy );
	    bool IsTutorialDisplayed( GameTutorialType tutorialType );
        /// <summary>
        /// GameWin carries the next arena and start location names, clear and score records from
        /// GameSaveData, two ClearScoreCoop values for player one and player two, and an int winner
        /// index.
        /// </summary>
        void GameWin( string nextArena, string nextStartLocation, GameSaveData.ClearRecord clearRecord, 
            GameSaveData.ClearDetailsRecord detailsRecord, GameSaveData.ClearScoreCoop player1, 
            GameSaveData.ClearScoreCoop player2, int winnerIndex );
        void LoadScene( string sceneName );
	    #endregion

        #region game stuff

        /// <summary>
        /// Returns an IGameCharacter; its two snapshot flags sit on either side of the action count
        /// and name.
        /// </summary>
        IGameCharacter CreateCharacter( bool enableSnapshot, Int32 actionCount, String name, bool useSnapShot);
        IGameEffect CreateEffect( String name );	// 只创建不触发
        IGameEffect TriggerEffect( string name );   // 创建&触发

        //在角色未登场前设置低血量警告强度，为0时表示始终不显示，当显示的时候才把这变量传入shader中
        float LowBloodStrength { get;set; }

        /// <summary>
        /// Of the four GenerateAbsoreBlood overloads, one pair takes a total and a unit value and
        /// the other pair takes a single value, and each pair has a variant with a string boneId
        /// appended. Position, direction and color are passed by ref, so the caller's Vector3 and
        /// Vector4 are not copied.
        /// </summary>
        void GenerateAbsoreBlood( ref Vector3 pos, ref Vector3 attackDir,ref Vector4 color, float totalValue,float unitValue, int belongEmyID, int gameCharacterID );
        void GenerateAbsoreBlood( ref Vector3 pos, ref Vector3 attackDir,ref Vector4 color, float value,int belongEmyID, int gameCharacterID );

        void GenerateAbsoreBlood(ref Vector3 pos, ref Vector3 attackDir, ref Vector4 color, float totalValue, float unitValue, int belongEmyID, int gameCharacterID,string boneId);
        void GenerateAbsoreBlood(ref Vector3 pos, ref Vector3 attackDir, ref Vector4 color, float value, int belongEmyID, int gameCharacterID,string boneId);

        IGameCamera    Camera{ get; }
	    IGameWeather   Weather{ get; }
	    IGameShop      GameShop { get; }   //非战斗时的商店功能
        IGameUI UI { get; }
        /// <summary>
        /// Has the same signature as IGameUI.GetPlayerUI, taking an int player index.
        /// </summary>
        IPlayerStatusUI GetPlayerUI(int index);


        IActor GetActorByName( string name );

        void SetSoundPlaySpeed( float playSpeed );

        #region IGameSystem
		IGameListener Listener { get; }
	    /// <summary>
	    /// The three bool flags share their names with IGameSound's read-only
	    /// EnablePlaySpeedChange, EnableFixedPlay and FullDynamicSound properties.
	    /// </summary>
	    IGameSound    CreateSound( string name, bool enablePlaySpeedChange, bool enableFixedPlay, bool fullDynamic );
	    IGameMusic    CreateMusic( string name );
        #endregion

        #region XBox Live Extension
        void PlayUISound(string cueName);
	    void SetRoomType( float roomType );
        /// <summary>
        /// Takes a presence mode from the XNA GamerServices library along with an int value.
        /// </summary>
        void UpdateInGamePresenceState(Microsoft.Xna.Framework.GamerServices.GamerPresenceMode mode, int value);
        #endregion

        /// <summary>
        /// These RPC variants mirror CreateEffect and TriggerEffect with an extra int node ID.
        /// </summary>
        IGameEffect CreateEffectAndSetRPC(string effectName,int nodeId);
        IGameEffect TriggerEffectAndSetRPC(string name,int nodeId);


        IGameInputManager GetInputManager();

        void CallArmy( bool calling, bool doneCall );
        
        /// <summary>
        /// Typed by the SoundListenerPos enum in IGameSound.cs, whose Actor member is 0 and so the
        /// enum's default.
        /// </summary>
        SoundListenerPos ListenerPos { get; set; }
        #endregion
    }
}
