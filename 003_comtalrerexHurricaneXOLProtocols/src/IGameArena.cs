/*
 * Declares what the UI layer calls on the game logic. This covers setup (Initialize, PrepareArena,
 * InitPlayerData, StartGame), a per-tick UpdateGame driven by the system tick, and pause and
 * resume. It also covers shop and equipment commands by index, store refreshes, camera collision
 * queries and path finder access. The interface itself enforces no call order.
 */
using com.talrerex.HurricaneXOL.Protocols;
using Microsoft.Xna.Framework;

namespace com.talrerex.HurricaneXOL.Protocols
{
    public interface IGameArena
    {
        // this is the  interface for game logic module
        // game logic layer  will provide events to the UI layer, and receive commands from the UI layer

        //######
        // Main Game Loop methods
        //#####

        void Initialize( IGameEventHandler2 handler);
        /// <summary>
        /// Takes the arena name, a start location name and a GameSaveData.DifficultyLevel.
        /// </summary>
        void PrepareArena(string areana, string startLocation, GameSaveData.DifficultyLevel difficultyLevel);
        void ClearCheckPoint();
        void ResumeFromPause();
        void PauseArena();

        bool IsPaused { get; }

        /// <summary>
        /// UI event handlers
        /// </summary>
        void BuyItem(int index);
        void BuyMoves(int index);
        void UpgradeItem(int index);
        void BuyPowerUp(int powerUpIndex);
        void BuyTechnique(int techSetIndex, int techIndex);
        void SetTechnique(int techSetIndex, int techIndex);
        void BrowsePowerUp(int powerUpIndex);
        void BrowseTechnique(int techSetIndex, int techIndex);
        void Equip(int slotIndex, int itemID);
        void EquipSlotChange(int newSlotIndex);

        void AbsoreBloodReach(float value, int belongEmyID);

        bool IsCheatMode { get; set; }

        int GetPlayerCount();

        // collision logics
        bool IsCameraCollisionHappening(Vector2 from, ref Vector2 delta, float radius);
        bool GetCameraCollisionPlane(Vector2 from, ref Vector2 delta, float radius, ref Plane2D wall);

        void InitPlayerData();
        bool IsMovesAvailable();
        bool IsMyArmyAvailable();
        bool IsCustomizationAvailable();

        /// <summary>
        /// Has two overloads, with and without a bool; the parameterless form leaves that value to
        /// the implementation.
        /// </summary>
        void EndCurrentLevel(bool end);
        void EndCurrentLevel();
        bool IsSkipPrepareUI { get; }
        void DownloadPlayerData();
        void RefreshPowerUpStore();
        void RefreshTechniqueStore();
        void RefreshCustomStore();
        bool IsShopAvailable();
        void RefreshPrepareNewState();
        void RemoveMoveNew(int index);
        void RemoveItemNew(int index);
        void RemoveMyArmyNew(int index);
        bool IsCanBuyMedicine
        {
            get;
        }

        void RefreshMovesAndPowerUps(bool refresh);
        void RefreshMyArmy();
        void SetMyArmyData(int index, bool ison);

        bool SetPlayerMode(bool multiPlayer);
        /// <summary>
        /// The many positional arguments must be passed in exactly this order: tick, start state,
        /// tutorial switch, mode, reward, stage state, the two bonus-cleared flags and the bonus
        /// string.
        /// </summary>
        void StartGame(long startTick, GameStartState gameStartState,bool tutorialOn, GameMode gameMode, int reward, StageState stagestate, bool allreadyclearbonus1, bool allreadyclearbonus2, string bounsString);
        /// <summary>
        /// Takes the same long tick type as startTick in StartGame.
        /// </summary>
        int UpdateGame(long systemTick);

        bool GetIsUseYongLoh();

        IGameFacade GameFacade { get; set; }

        Vector3 GetScreenEffectPos();
        /// <summary>
        /// PathFinder is read-only here. InitPathFinder takes an untyped object, so the
        /// implementation must cast it.
        /// </summary>
        IPathFinder PathFinder { get; }
        void InitPathFinder(object obj);
        bool ShowUI(bool show);
    }

}
