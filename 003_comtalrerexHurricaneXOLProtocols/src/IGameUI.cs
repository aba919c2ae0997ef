/*
 * Declares two HUD contracts. IPlayerStatusUI covers one player's combo, HP, energy, experience,
 * enemy life and follower display. IGameUI covers shared elements such as boss bars, curtain,
 * score, timer, objectives and cash, and hands out player panels by index. Values arrive in mixed
 * forms: HP as ints, energy and experience as float percents, and levels as ints with a separate
 * maximum.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace com.talrerex.HurricaneXOL.Protocols
{
    public interface IPlayerStatusUI
    {
        void ShowCombo( bool show );
        void SetComboStrength( float strength );
        void SetComboNumber( int num );
        /// <summary>
        /// Takes a fill color and a border color, both XNA Graphics Color values.
        /// </summary>
        void SetComboColor( Microsoft.Xna.Framework.Graphics.Color color,
                            Microsoft.Xna.Framework.Graphics.Color borderColor );

        #region 第2期
        //bloodbar
        void SetMaxHP( int hp);
        /// <summary>
        /// HP is set as absolute ints against SetMaxHP, with the delta amount and its color set
        /// apart from the current value.
        /// </summary>
        void SetCurrentHP( int hp );
        void SetHPColor(Microsoft.Xna.Framework.Graphics.Color color );
        void SetDeltaHP(int hp);
        void SetDeltaHPColor( Microsoft.Xna.Framework.Graphics.Color color );
        bool HPVisible { get; set; }

        //energy bar
        void SetCurrentEnery( float percent );
        void SetCurrentEnergyLevel( int level );
        void SetMaxEnergyLevel( int maxLevel );
        bool EnergyVisible { get; set; }
        bool PlayerItemOn { get; set; }

        /// <summary>
        /// Enemy life is enabled by name and then set as a value percent and a delta percent, both
        /// floats.
        /// </summary>
        void EnableEnemyLife( string name );
        void DisableEnemyLife();
        void SetEnemyLife( float valuePercent, float deltaPercent );
        
        void SetCurrentExp( float percent );
        void SetCurrentLevel( int level );
        void SetMaxLevel( int level );

        void SetNameDisplayPos( Vector2 position, bool display );

        /// <summary>
        /// Both take a file name without its extension.
        /// </summary>
        void SetHead( string fileNameWithoutExt );
        void SetFollower( string fileNameWithoutExt, int price, bool highlight );

        #endregion
    }

    public interface IGameUI
    {
        /// <summary>
        /// Returns the IGameTip handle declared in IGameTip.cs.
        /// </summary>
        IGameTip CreateGameTip();

        // 血条
        void SetBossCount( int count );
        /// <summary>
        /// Every boss bar setter takes an int boss index, alongside SetBossCount.
        /// </summary>
        void SetBossName( int index, String name );
		void SetBossLife( int index, float percent );
		void SetBossDeltaLife(int index, float percent);
		void SetBossLifeColor( int index, Color color );
		void SetBossDeltaLifeColor(int index, Color color);
        
        void SetBossLifeOffset(int index , int offsetX, int offsetY);
        bool BossLifeVisible { get; set; }

        IPlayerStatusUI GetPlayerUI( int index );

        // 总的UI控制
        bool Visible { get; set; }
        
        // 过场黑边
        bool CurtainOn { get; set; }
        float CurtainChangeInterval { get; set; }
        
        // 得分
        int CurrentScore { get; set; }
        int CurrentPerformLevel { get; set; }

        /// <summary>
        /// Returns an IDynamicScore and reports its starting screen position through the startX and
        /// startY out parameters.
        /// </summary>
        IDynamicScore CreateDynamicScore( Vector3 position, int score, int bonus, int colorLevel, out int startX, out int startY );

        //剩余时间
        bool TimeVisible { get; set; }
        int TimeLeft { get; set; }

        //目标指示器
        bool TargetsVisible { get; set; }
        int TargetsMax { get; set; }
        int TargetsCompleted { get; set; }
        /// <summary>
        /// Write-only, unlike the other target values, which can be read back.
        /// </summary>
        float TargetsCompleteSize { set; }
        bool ObjectivesVisible { get; set; }
        int ObjectivesMax { get; set; }
        int ObjectivesCompleted { get; set; }

        // 钱包图标
        bool ShowCash { get; set; }
        void SetCash( int cash );

        #region 成就系统
        //成就退出，弹出成就信息
        void OnAccquireArchievements(int index, float time);

        #endregion
    }
}
