/*
 * Defines the data the shop screen is fed: a stage state enum, a MyArmyData struct, and an
 * interface that is set-only apart from TechniqueSetCount. Each shop section is driven by count
 * setters plus per-index description setters. Those setters take the display strings, price and
 * new or locked flags for one entry. Techniques are addressed by two indices, a set index and a
 * technique index within that set.
 */
namespace com.talrerex.HurricaneXOL.Protocols
{
    public enum StageState
    {
        /// <summary>
        /// stageNew is 0, so it is the default of an unassigned StageState.
        /// </summary>
        stageNew,
        stageClear,
        stageNormal,
    }

    /// <summary>
    /// Its fields match, in name and order, the parameters SetMyArmy takes after its index. A
    /// default instance has null strings and every flag false.
    /// </summary>
    public struct MyArmyData
    {
        public string name;
        public string iconname;
        public string desc;
        public bool isnew;
        public bool ison;
        public bool islocked;
    }

    public interface IGameShop
    {
        #region Properties
        int TechniqueSetCount { get; }
        #endregion

        #region Functions
        void SetPrepareNewState( bool move, bool item, bool myarmy );
        void SetPlayerGold( int gold );

        void SetNewPowerUpNum( int powerUpNum );
        void SetPowerUpInfo( int index, int gold, string name, string desc, bool soldout, string iconID, string bigIconID, bool locked, bool freshNew );

        void SetTechniqueCount( int setIndex, int count, int currentTech );
        void SetTechniqueDesc( int setIndex, int techIndex, string name, string desc, int price, bool freshNew );

        void SetCustomSlotsCount( int slotCount );
        void SetCustomSlotDesc( int slotIndex, int equipedItemID, string iconID, string iconBigID, string desc );
        void SetCustomSlotItemsCount( int itemCount );
        void SetCustomSlotItemDesc( int itemIndex, int itemID, string name, int level, int tolevel, int price, string desc, string iconID, string bigIconID, bool equipable, bool freshNew );

        void SetNewMovesItemNum( int movesItemNum );
        void SetMovesItemInfo( int index, string name, string desc, string controldesc, string iconID, string bigIconID, int price, bool ispurchased, bool locked, bool isnew );

        void SetMyArmy( int index, string name, string iconname, string desc, bool isnew, bool ison, bool islocked );
        #endregion
    }
}
