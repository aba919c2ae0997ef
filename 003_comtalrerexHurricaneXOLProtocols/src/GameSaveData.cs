/*
 * Keeps a player's save state (a header, audio and display settings, a story-mode record and
 * achievement flags) and writes or reads it as one binary stream. The static Save writes a version
 * string and then every section in the newest layout. Load maps that string to a version number
 * and passes it down, so StoryModeRecord.Load can skip or default what older layouts lack.
 * GetFileHeader reads only the string and the header. Static tick state measures play time, which
 * Save adds to the header before writing. ClearRecord scores one level clear and grades it against
 * thresholds scaled by difficulty.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Engine.Base;

namespace com.talrerex.HurricaneXOL.Protocols
{
    /// <summary>
    /// Archieve data, whole lifetime data of player.
    /// </summary>
    public class GameSaveData
    {
        public static string CurrentSaveName = "autosave.sav";

        /// <summary>
        /// Game difficulty level.
        /// </summary>
        public enum DifficultyLevel
        {
            Easy = 0,
            Normal,
            Hard,
            /// <summary>
            /// Max is the difficulty that ResetData and CreateNewData give to fresh data. Both load
            /// paths in StoryModeRecord.Load turn a stored Max into Hard.
            /// </summary>
            Max,
        }

        /// <summary>
        /// Story mode save data set.
        /// </summary>
        public struct StoryModeRecord
        {
            /// <summary>
            /// for the item count used, temp
            /// </summary>
            public Dictionary<int, byte> levelitemCount;

            /// <summary>
            /// Last saved hp record.
            /// </summary>
            public float lastHP;

            /// <summary>
            /// Last saved energy record.
            /// </summary>
            public float lastEnergy;

            /// <summary>
            /// Last saved hp max record.
            /// </summary>
            public float lastMaxHP;

            /// <summary>
            /// Current difficulty level.
            /// </summary>
            public DifficultyLevel diffLevel;

            /// <summary>
            /// Tutorial mode on.
            /// </summary>
            public bool tutorialModeOn;

            /// <summary>
            /// Flags for detecting whiich tutorial has been triggered.
            /// Also new level records will be assigned with all flat tutorial flags set to false,
            /// with the only exception of level #1 set to true.
            /// </summary>
            public Flag64 tutorialFlags;

            /// <summary>
            /// Accquired gold.
            /// </summary>
            public int gold;

            /// <summary>
            /// Accquired items.
            /// </summary>
            public Flag64 availableItems;
            /// <summary>
            /// Saved as its High then Low word right after the scroll positions. Load reads it only
            /// from version 170 and zeroes it before that.
            /// </summary>
            public Flag64 accquiredItems;
            /// <summary>
            /// The five slot fields are written in this order after the item flags. Saves before
            /// 170 reset only the three skill slots to 0 and leave the mind slots as they were.
            /// </summary>
            public int skillSlot0;
            public int skillSlot1;
            public int skillSlot2;
            public int mindSlot0;
            public int mindSlot1;
            /// <summary>
            /// Written last of all by Save. Load reads it from version 290 and sets it to -1 for
            /// versions 190 to 289.
            /// </summary>
            public int armySlot0;

            /// <summary>
            /// Saved as a length followed by three bytes per entry. Save first replaces a null or
            /// empty array with 64 default entries. Load leaves it null when the stored length is
            /// zero or when the save is older than version 190.
            /// </summary>
            public LevelItem[] items;

            /// <summary>
            /// Written just before the item array. Saves older than 190 load it as all zero.
            /// </summary>
            public Flag64 itemFreshNewFlags;

            /// <summary>
            /// Single level record data set.
            /// </summary>
            public struct LevelRecord
            {
                /// <summary>
                /// Each record is written as ID, the clear-flag word, bestTotal and then the three
                /// ranks in easy, normal, hard order, which differs from the declaration order
                /// below.
                /// </summary>
                public int ID;
                /// <summary>
                /// Bit 0 backs fresh, bit 1 backs cleared, and bits 2 and 3 back the two clear
                /// bonuses.
                /// </summary>
                public Flag32 missionClearFlags;
                /// <summary>
                /// Read only from saves of version 250 and up. Older records leave it at 0.
                /// </summary>
                public int bestTotal;
                /// <summary>
                /// Rank.N is what Load assigns to any difficulty for which an older save stores no
                /// grade.
                /// </summary>
                public Rank bestranknormal;
                public Rank bestrankeasy;
                public Rank bestrankhard;

                /// <summary>
                /// Check if the record is newly created, for UI displaying only, nothing really.
                /// </summary>
                public bool fresh
                {
                    get
                    {
                        return missionClearFlags.IsFlagEnabled(0);
                    }
                    set
                    {
                        missionClearFlags.SetFlag(0, value);
                    }
                }
                /// <summary>
                /// CLEARRRR
                /// </summary>
                public bool cleared { get { return missionClearFlags.IsFlagEnabled(1); } set { missionClearFlags.SetFlag(1, value);} }
                public bool clearBonus1 { get { return missionClearFlags.IsFlagEnabled(2); } set { missionClearFlags.SetFlag(2, value);}}
                public bool clearBonus2 { get { return missionClearFlags.IsFlagEnabled(3); } set { missionClearFlags.SetFlag(3, value); } }
            }

            /// <summary>
            /// One entry per item slot, written as its three bytes in field order. Saves before 270
            /// lack upgradeMax, so Load copies it from accquiredLevel.
            /// </summary>
            public struct LevelItem
            {
                public byte availableLevel;
                public byte accquiredLevel;
                public byte upgradeMax;
            }            

            /// <summary>
            /// List of level record data.
            /// </summary>
            public LevelRecord[] levelRecords;            

            /// <summary>
            /// Temporary loading fix.
            /// </summary>
            public void TempCrackForItems()
            {
                // Save calls this before writing, so a record with no items still writes 64 zeroed
                // entries. Load can leave items null, and this call is what restores the array.
                if (items == null)
                    items = new LevelItem[64];
                if (items.Length == 0)
                    items = new LevelItem[64];
            }

            /// <summary>
            /// Saved right after the level records. Saves before 160, and every save before 150,
            /// load them as 0, 0 and 30.
            /// </summary>
            public int lastScrollIndex;
            public int lastLevelIndex;
            public int lastScrollControllerPos;

            #region Data Saving/Loading operations
            /// <summary>
            /// Always writes the newest layout, field by field. Load reads this exact order for
            /// version 290 and up, so any field added here needs a matching version-gated read
            /// there, or every later read shifts.
            /// </summary>
            public void Save(BinaryWriter writer)
            {
                writer.Write((Int32)diffLevel);
                writer.Write(tutorialModeOn);
                writer.Write(tutorialFlags.High);
                writer.Write(tutorialFlags.Low);
                writer.Write(lastMaxHP);
                writer.Write(lastHP);
                writer.Write(lastEnergy);
                writer.Write(gold);

                // A null array is written as count 0, and Load turns count 0 back into null rather
                // than an empty array.
                int recordCount = levelRecords != null ? levelRecords.Length : 0;
                writer.Write(recordCount);
                for (int i = 0; i < recordCount; i++)
                {
                    writer.Write(levelRecords[i].ID);
                    writer.Write(levelRecords[i].missionClearFlags.Data);
                    writer.Write(levelRecords[i].bestTotal);
                    // Ranks go out as easy, normal, hard, and Load reads them back in the same
                    // order.
                    writer.Write((Int32)levelRecords[i].bestrankeasy);
                    writer.Write((Int32)levelRecords[i].bestranknormal);
                    writer.Write((Int32)levelRecords[i].bestrankhard);
                }

                writer.Write(lastScrollIndex);
                writer.Write(lastLevelIndex);
                writer.Write(lastScrollControllerPos);

                writer.Write(accquiredItems.High);
                writer.Write(accquiredItems.Low);
                writer.Write(availableItems.High);
                writer.Write(availableItems.Low);
                writer.Write(skillSlot0);
                writer.Write(skillSlot1);
                writer.Write(skillSlot2);
                writer.Write(mindSlot0);
                writer.Write(mindSlot1);

                writer.Write(itemFreshNewFlags.High);
                writer.Write(itemFreshNewFlags.Low);

                // After this call items is never null or empty. A missing array becomes 64 default
                // entries, so a fresh record writes 64 × 3 bytes here.
                TempCrackForItems();
                int length = items != null ? items.Length : 0;
                writer.Write(length);
                for (int i = 0; i < length; ++i)
                {
                    writer.Write(items[i].availableLevel);
                    writer.Write(items[i].accquiredLevel);
                    writer.Write(items[i].upgradeMax);
                }

                // The count is written even when the dictionary is null, so Load always finds it.
                // Each pair follows as an Int32 key and a single byte.
                int usedCount = levelitemCount != null ? levelitemCount.Count : 0;
                writer.Write(usedCount);
                if (levelitemCount != null)
                {
                    foreach (int h in levelitemCount.Keys)
                    {
                        writer.Write(h);
                        writer.Write((levelitemCount[h]));
                    }
                }

                writer.Write(armySlot0);
            }

            /// <summary>
            /// Reads the layout named by version, which GameSaveData.Load derives from the leading
            /// string. Every gate must match the version in which Save began writing that field.
            /// There are two broad formats: 150 and up, and the older one handled in the final else
            /// branch.
            /// </summary>
            public void Load(BinaryReader reader, int version)
            {
                if (version >= 150)
                {
                    diffLevel = (DifficultyLevel)reader.ReadInt32();
                    if (diffLevel == DifficultyLevel.Max)
                        diffLevel = DifficultyLevel.Hard;
                    tutorialModeOn = reader.ReadBoolean();
                    // C# evaluates arguments left to right, so the first UInt32 read, which Save
                    // wrote as High, becomes the first argument. Each Flag64 read below follows
                    // the same pattern.
                    tutorialFlags.Init(reader.ReadUInt32(), reader.ReadUInt32());
                    lastMaxHP = reader.ReadSingle();
                    lastHP = reader.ReadSingle();
                    lastEnergy = reader.ReadSingle();
                    gold = reader.ReadInt32();

                    int recordCount = reader.ReadInt32();
                    // A count of zero or less gives null, and the loop does not run.
                    levelRecords = recordCount > 0 ? new LevelRecord[recordCount] : null;
                    for (int i = 0; i < recordCount; i++)
                    {
                        levelRecords[i].ID = reader.ReadInt32();
                        levelRecords[i].missionClearFlags = new Flag32();
                        levelRecords[i].missionClearFlags.Init(reader.ReadUInt32());
                        // Each record uses one of three layouts. From 260 it stores bestTotal and
                        // three ranks. From 250 to 259 it stores three discarded ints, bestTotal
                        // and one rank. Older saves store a full ClearRecord plus extra ints, and
                        // all of it is skipped.
                        if (version >= 260)
                        {
                            //No more score recording in save file from 260, replaced by bestTotal and ranks.
                            levelRecords[i].bestTotal = reader.ReadInt32();
                            levelRecords[i].bestrankeasy = (Rank)reader.ReadInt32();
                            levelRecords[i].bestranknormal = (Rank)reader.ReadInt32();
                            levelRecords[i].bestrankhard = (Rank)reader.ReadInt32();
                        }
                        else if (version >= 250)
                        {
                            // Three Int32 values of the 250 layout that this code reads and
                            // discards.
                            reader.ReadInt32();
                            reader.ReadInt32();
                            reader.ReadInt32();

                            levelRecords[i].bestTotal = reader.ReadInt32();
                            levelRecords[i].bestrankeasy = (Rank)reader.ReadInt32();
                            levelRecords[i].bestranknormal = Rank.N;
                            levelRecords[i].bestrankhard = Rank.N;
                        }
                        else
                        {
                            //no grading records to read, set everything to default and read to the next record.
                            levelRecords[i].bestrankeasy = Rank.N;
                            levelRecords[i].bestranknormal = Rank.N;
                            levelRecords[i].bestrankhard = Rank.N;

                            // Loaded only to move the stream past five Int32 values, which are
                            // thrown away.
                            ClearRecord dummy = new ClearRecord();
                            dummy.Load(reader, version);
                            // Versions 200 to 209 carry two more Int32 values per record, and
                            // versions 210 to 249 carry five. All of them are skipped.
                            if (version >= 200)
                            {
                                reader.ReadInt32();
                                reader.ReadInt32();

                                if (version >= 210)
                                {
                                    reader.ReadInt32();
                                    reader.ReadInt32();
                                    reader.ReadInt32();
                                }
                            }
                        }
                    }

                    if (version >= 160)
                    {
                        lastScrollIndex = reader.ReadInt32();
                        lastLevelIndex = reader.ReadInt32();
                        lastScrollControllerPos = reader.ReadInt32();
                    }
                    else
                    {
                        lastScrollIndex = 0;
                        lastLevelIndex = 0;
                        lastScrollControllerPos = 30;
                    }

                    if (version >= 170)
                    {
                        accquiredItems.Init(reader.ReadUInt32(), reader.ReadUInt32());
                        availableItems.Init(reader.ReadUInt32(), reader.ReadUInt32());
                        skillSlot0 = reader.ReadInt32();
                        skillSlot1 = reader.ReadInt32();
                        skillSlot2 = reader.ReadInt32();
                        mindSlot0 = reader.ReadInt32();
                        mindSlot1 = reader.ReadInt32();
                    }
                    else
                    {
                        accquiredItems.Init(0, 0);
                        availableItems.Init(0, 0);
                        skillSlot0 = 0;
                        skillSlot1 = 0;
                        skillSlot2 = 0;
                    }

                    if (version >= 190)
                    {
                        itemFreshNewFlags.Init(reader.ReadUInt32(), reader.ReadUInt32());

                        int length = reader.ReadInt32();
                        // As with level records, a stored length of 0 gives null, which Save later
                        // replaces through TempCrackForItems.
                        items = length > 0 ? new LevelItem[length] : null;

                        for (int i = 0; i < length; ++i)
                        {
                            items[i].availableLevel = reader.ReadByte();
                            items[i].accquiredLevel = reader.ReadByte();

                            if (version >= 270)
                            {
                                items[i].upgradeMax = reader.ReadByte();
                            }
                            else
                            {
                                items[i].upgradeMax = items[i].accquiredLevel;
                            }

                        }
                        // Add throws on a repeated key. Save writes each key once, because the
                        // keys come from a dictionary.
                        if (version >= 280)
                        {
                            int icount = reader.ReadInt32();
                            levelitemCount = new Dictionary<int,byte>();
                            for (int i = 0; i < icount; i++)
                            {
                                int level = reader.ReadInt32();
                                byte used = reader.ReadByte();
                                levelitemCount.Add(level, used);
                            }
                        }
                        else
                            levelitemCount = new Dictionary<int, byte>();

                        if (version >= 290)
                            armySlot0 = reader.ReadInt32();
                        else
                            armySlot0 = -1;
                    }
                    else
                    {
                        // Saves before 190 also leave items, levelitemCount and armySlot0 at
                        // whatever values the record held. Save handles items and levelitemCount
                        // when they are null.
                        itemFreshNewFlags.Init(0, 0);
                    }
                }
                else
                {
                    // The pre-150 layout begins with 12 bytes that this code skips. It then stores
                    // HP before max HP, the reverse of the newer order.
                    reader.BaseStream.Seek(12, SeekOrigin.Current);
                    tutorialFlags.Init(reader.ReadUInt32(), reader.ReadUInt32());
                    lastHP = reader.ReadSingle();
                    lastMaxHP = reader.ReadSingle();
                    lastEnergy = reader.ReadSingle();
                    // The old layout has no gold, level records or scroll positions, so these get
                    // starting values.
                    gold = 0;
                    if (version >= 130)
                    {
                        tutorialModeOn = reader.ReadBoolean();
                    }
                    else
                    {
                        tutorialModeOn = true;
                    }
                    // Before 140 diffLevel keeps the value it held on entry. For a record created
                    // by GameSaveData.Load that value is the default, Easy.
                    if (version >= 140)
                    {
                        diffLevel = (DifficultyLevel)reader.ReadInt32();
                        if (diffLevel == DifficultyLevel.Max)
                            diffLevel = DifficultyLevel.Hard;
                    }
                    levelRecords = null;
                    lastScrollIndex = 0;
                    lastLevelIndex = 0;
                    lastScrollControllerPos = 30;
                }
            }
            #endregion
        }

        /// <summary>
        /// Rank values for normal play, used for level's rank judging and achievement.
        /// </summary>
        public enum Rank
        {
            /// <summary>
            /// A lower value is a better grade: TotalRank gives S to the highest totals and D to
            /// the lowest. N marks a difficulty that has no grade.
            /// </summary>
            S = 0,
            A = 1,
            B = 2,
            C = 3,
            D = 4,
            N = 5,
        }

        /// <summary>
        /// Score setting for ranked levels.
        /// </summary>
        public class ScoreRankList
        {
            /// <summary>
            /// Minimum totals for each grade at difficulty factor 1 with one player. TotalRank
            /// scales each one by the difficulty factor and the player count, then checks from S
            /// downward, so the values must fall from S to C for every grade to be reachable.
            /// </summary>
            public int scoreS;
            public int scoreA;
            public int scoreB;
            public int scoreC;

            public ScoreRankList()
            {
                InitAsDefault();
            }

            public void InitAsDefault()
            {
                // With these values, on Normal with one player, a total of 2100 ranks A and 999
                // ranks D.
                scoreS = 2500;
                scoreA = 2000;
                scoreB = 1500;
                scoreC = 1000;
            }
        }

        /// <summary>
        /// Score setting for individual scoring part.
        /// </summary>
        public class ScoreSetting
        {
            /// <summary>
            /// When game clear spent less seconds times 60 than this value, performance score will be given.
            /// </summary>
            public int timeLimit_GetPerformanceScore;
            /// <summary>
            /// In each Base/Top pair, Base is the value worth no points and Top the value worth
            /// full points, as CountPlayerTimeScore and CountPlayerHurtScore use them.
            /// </summary>
            public int performance_Base; 
            public int performance_Top; 
            public int time_Base;
            public int time_Top;
            public int damageTaken_Base;
            public int damageTaken_Top;

            public ScoreSetting()
            {
                InitAsDefault();
            }

            public void InitAsDefault()
            {
                // 60 * 100 * 60 is 360000 and 60 * 500 is 30000. Time scores are full at or under
                // 30000 and zero at or over 360000. Damage scores are full at 0 and zero from
                // 2000.
                timeLimit_GetPerformanceScore = 60 * 100 * 60;
                performance_Base = 0;
                performance_Top = 1000;
                time_Base = 60 * 100 * 60;
                time_Top = 60 * 500;
                damageTaken_Base = 2000;
                damageTaken_Top = 0;
            }
        }

        public void CheckAchievements()
        {
        }

        /// <summary>
        /// Used for storing level clearing record, for both story mode and single mode.
        /// </summary>
        public struct ClearRecord
        {
            /// <summary>
            /// Base points for clearing level.
            /// For kungfu, kungfu and their extra score bearer id is the same.
            /// Roughly, 300 should be given to kungfu task
            /// </summary>
            public int base_PerformanceScore;
            /// <summary>
            /// The three base scores are set through SetBaseScore and scaled by the difficulty
            /// factor in the matching score properties. Gold and TotalGold read cashAcquired rather
            /// than base_GoldAcquired.
            /// </summary>
            public int base_TimeScore;
            public int base_HurtScore;
            public int base_GoldAcquired;

            /// <summary>
            /// Extra scores for killing boss quickly, unconfirmed.
            /// For kungfu mode.
            /// RANGE 0 ~ 500
            /// </summary>
            public int kungfuScore;

            /// <summary>
            /// Max combos recorded in level.
            /// For combo bonus.
            /// Core value.
            /// RANGE 0~
            /// </summary>
            public int maxCombos;

            /// <summary>
            /// Counter for Critical strike.
            /// For critical bonus.
            /// Core value.
            /// RANGE 0 ~ 500
            /// </summary>
            public int criticalHits;

            /// <summary>
            /// Time cost in level.
            /// For time bonus.
            /// RANGE 0 ~ 300000 (5 Mins);
            /// </summary>
            public int clearTime;

            /// <summary>
            /// Damage taken during playing.
            /// For Damage Taken Bonus.
            /// RANGE 0 ~ 999
            /// </summary>
            public int damageTake;

            /// <summary>
            /// Cash accquired when levels clear.
            /// </summary>
            public int cashAcquired;

            /// <summary>
            /// how many people is fiting against the boss
            /// </summary>
            public int playerCount;

            /// <summary>
            /// Drives _DifficutyPara, which scales every score and every rank threshold.
            /// </summary>
            public DifficultyLevel difficultyLevel;

            public int bonusScore;

            public int bonusGold;

            /// <summary>
            /// Both tables are reference objects that Init takes from the caller. TotalRank reads
            /// scoreRankList, so it throws a NullReferenceException if Init has not set it.
            /// </summary>
            public ScoreRankList scoreRankList;

            public ScoreSetting scoreSetting;

            /// <summary>
            /// Created by Init. InitForCheater creates it only if it is still null before adding to
            /// it.
            /// </summary>
            public List<string> unlockstrings;

            /// <summary>
            /// Easy scales by 0.77, Hard by 1.3, and Normal or Max by 1. For example, a base score
            /// of 1000 gives about 1300 on Hard after truncation to int.
            /// </summary>
            float _DifficutyPara
            {
                get
                {
                    if (difficultyLevel == DifficultyLevel.Easy)
                        return 0.77f;
                    if (difficultyLevel == DifficultyLevel.Hard)
                        return 1.3f;
                    return 1;
                }
            }
            
            /// <summary>
            /// Generally file as kungFuScore => recode how many times you fight 3 people together and win directly.
            /// </summary>
            public int PerformanceScore
            {
                get
                {
                    return (int)(base_PerformanceScore * _DifficutyPara );
                }
            }

            public int TimeScore
            {
                get
                {
                    return (int)(base_TimeScore * _DifficutyPara );
                }
            }

            public int HurtScore
            {
                get
                {
                    return (int)(base_HurtScore * _DifficutyPara );
                }
            }

            public int ComboScore
            {
                get
                {
                    // A player count of zero or less is raised to 1 in the record itself, which
                    // avoids division by zero. The scaled score is truncated before the integer
                    // division, so 55 combos on Normal with two players give 60 / 2 = 30.
                    if (playerCount <= 0)
                        playerCount = 1;
                    return (int)(CountPlayerComboScore(maxCombos) * _DifficutyPara) / playerCount;
                }
            }

            public int CriticalScore
            {
                get
                {
                    // Clamps the player count the same way as ComboScore. Four critical hits on
                    // Normal with one player give 4 × 150 = 600.
                    if (playerCount <= 0)
                        playerCount = 1;
                    return (int)(CountPlayerCriticalScore(criticalHits) * _DifficutyPara) / playerCount;
                }
            }

            public int TotalScore
            {
                get
                {
                    // Sums only the performance, time and hurt scores. Combo and critical scores
                    // affect neither this total nor TotalRank.
                    return PerformanceScore + TimeScore + HurtScore;
                }
            }

            public Rank TotalRank
            {
                get
                {
                    int score = TotalScore;
                    // Thresholds are scaled by difficulty and player count, so two players on
                    // Normal need 5000 for S. The first threshold met decides the grade.
                    if (score >= scoreRankList.scoreS * _DifficutyPara * playerCount)
                        return Rank.S;
                    if (score >= scoreRankList.scoreA * _DifficutyPara * playerCount)
                        return Rank.A;
                    if (score >= scoreRankList.scoreB * _DifficutyPara * playerCount)
                        return Rank.B;
                    if (score >= scoreRankList.scoreC * _DifficutyPara * playerCount)
                        return Rank.C;
                    else
                        return Rank.D;
                }
            }

            public int Gold
            {
                get
                {
                    return cashAcquired;
                }
            }
            
            public float GoldRate
            {
                get
                {
                    return 1f;
                }
            }

            public int TotalGold
            {
                get
                {
                    // GoldRate is fixed at 1, so this equals cashAcquired. Convert.ToInt32 rounds
                    // the float product to the nearest integer, with ties going to even.
                    return Convert.ToInt32(cashAcquired * GoldRate);
                }
            }

            /// <summary>
            /// Resets the counters and base scores for a new clear and stores the player count,
            /// difficulty and the two score tables supplied by the caller.
            /// </summary>
            public void Init(int currentPlayerCount, DifficultyLevel currentDifficultyLevel,
                ScoreRankList currentScoreRankList, ScoreSetting currentScoreSetting)
            {
                maxCombos = 0;
                criticalHits = 0;
                clearTime = 0;
                damageTake = 0;
                kungfuScore = 0;
                playerCount = currentPlayerCount;
                difficultyLevel = currentDifficultyLevel;
                unlockstrings = new List<string>();
                bonusScore = 0;
                bonusGold = 0;
                scoreRankList = currentScoreRankList;
                scoreSetting = currentScoreSetting;
                base_PerformanceScore = 0;
                base_HurtScore = 0;
                base_TimeScore = 0;
                base_GoldAcquired = 0;
            }

            /// <summary>
            /// Fills the counters with fixed large values, forces one player on Easy and appends
            /// two messages to unlockstrings. Base scores and score tables keep their values.
            /// </summary>
            public void InitForCheater()
            {
                maxCombos = 500;
                criticalHits = 500;
                clearTime = 3599000;
                damageTake = 999;
                kungfuScore = 500;
                playerCount = 1;
                difficultyLevel = DifficultyLevel.Easy;

                if (unlockstrings == null)
                    unlockstrings = new List<string>();
                unlockstrings.Add("Cheat Mode detected!");
                unlockstrings.Add("How dare You!");
            }

            /// <summary>
            /// Parameters come in the order performance, hurt, time, gold, which differs from the
            /// field declaration order, so callers must pass them in that order.
            /// </summary>
            public void SetBaseScore(int extra_PerformanceScore, int extra_HurtScore, int extra_TimeScore, int extra_Gold)
            {
                base_PerformanceScore = extra_PerformanceScore;
                base_HurtScore = extra_HurtScore;
                base_TimeScore = extra_TimeScore;
                base_GoldAcquired = extra_Gold;
            }

            /// <summary>
            /// Both overloads return the given kungfu score unchanged and do not read their other
            /// arguments.
            /// </summary>
            public static int CountPlayerPerformanceScore(int playerKongfuScore, ScoreSetting playerScoreSetting)
            {
                return playerKongfuScore;
            }

            public static int CountPlayerPerformanceScore(int playerKongfuScore, int playerMaxCombos, int playerCriticalHits)
            {
                return playerKongfuScore;
            }

            /// <summary>
            /// Maps max combos to a bonus in steps of ten. Under 10 gives 0, 35 gives 30, 55 gives
            /// 60, and 90 or more gives 200.
            /// </summary>
            public static int CountPlayerComboScore(int playerMaxCombos)
            {
                if (playerMaxCombos < 10)
                    return 0;
                if (playerMaxCombos < 20)
                    return 10;
                if (playerMaxCombos < 30)
                    return 20;
                if (playerMaxCombos < 40)
                    return 30;
                if (playerMaxCombos < 50)
                    return 45;
                if (playerMaxCombos < 60)
                    return 60;
                if (playerMaxCombos < 70)
                    return 90;
                if (playerMaxCombos < 80)
                    return 120;
                if (playerMaxCombos < 90)
                    return 160;
                return 200;
            }

            /// <summary>
            /// Zero or fewer hits give 0, 1 to 5 hits give 150 each, and 6 or more give a flat
            /// 1000. So 5 hits give 750 and 6 hits give 1000.
            /// </summary>
            public static int CountPlayerCriticalScore(int playerCriticalHits)
            {
                if (playerCriticalHits <= 0)
                    return 0;
                if (playerCriticalHits >= 6)
                    return 1000;
                return playerCriticalHits * 150;
            }

            /// <summary>
            /// A lower time scores higher: at or under time_Top the score is 1000, at or over
            /// time_Base it is 0, and in between it falls linearly from just under 900 toward 0.
            /// The early returns mean offset is never zero at the division. With the defaults,
            /// 195000 gives 900 × 165000 / 330000 = 450.
            /// </summary>
            public static int CountPlayerTimeScore(int playerClearTime, ScoreSetting playerScoreSetting)
            {
                if (playerClearTime <= playerScoreSetting.time_Top)
                    return 1000;
                if (playerClearTime >= playerScoreSetting.time_Base)
                    return 0;

                int offset = playerScoreSetting.time_Base - playerScoreSetting.time_Top;
                return (int)(900f * (playerScoreSetting.time_Base - playerClearTime) / offset);
            }

            /// <summary>
            /// Same shape as CountPlayerTimeScore, applied to damage taken. With the defaults, 500
            /// damage gives 900 × 1500 / 2000 = 675, and 0 damage gives 1000.
            /// </summary>
            public static int CountPlayerHurtScore(int playerDamageTake, ScoreSetting playerScoreSetting)
            {
                if (playerDamageTake <= playerScoreSetting.damageTaken_Top)
                    return 1000;

                if (playerDamageTake >= playerScoreSetting.damageTaken_Base)
                    return 0;

                int offset = playerScoreSetting.damageTaken_Base - playerScoreSetting.damageTaken_Top;
                return (int)(900f * (playerScoreSetting.damageTaken_Base - playerDamageTake) / offset);
            }

            #region Data Saving/Loading operations
            /// <summary>
            /// Writes only the five raw counters as Int32 values. StoryModeRecord.Load meets this
            /// block in old saves and discards it.
            /// </summary>
            public void Save(BinaryWriter writer)
            {
                writer.Write(maxCombos);
                writer.Write(criticalHits);
                writer.Write(clearTime);
                writer.Write(damageTake);
                writer.Write(kungfuScore);
            }

            /// <summary>
            /// Reads the five counters in Save's order. The version argument is not used.
            /// </summary>
            public void Load(BinaryReader reader, int version)
            {
                maxCombos = reader.ReadInt32();
                criticalHits = reader.ReadInt32();
                clearTime = reader.ReadInt32();
                damageTake = reader.ReadInt32();
                kungfuScore = reader.ReadInt32();
            }
            #endregion
        }

        public struct ClearDetailsRecord
        {            
            public bool clearBonus1;
            public bool clearBonus2;
            public Rank rank;
        }

        public struct ClearScoreCoop
        {
            public int PerformanceScore;
            public int TimeScore;
            public int DamageTakenScore;
            public int MaxCombos;
            public int CriticalHits;
            public int DamageTake;
            public int ClearTime;
        }

        /// <summary>
        /// A small summary written right after the version string, so GetFileHeader can read it
        /// without loading the whole save. lastModifiedTime is neither saved nor loaded here.
        /// </summary>
        public class Header
        {
            /// <summary>
            /// Play time in milliseconds;
            /// </summary>
            public Int64 playTime;
            public Int32 gold;
            public Int32 levelCleared;
            public DifficultyLevel diffLevel;
            public DateTime lastModifiedTime;

            /// <summary>
            /// Reads the four fields in Save's order. The version argument is not used.
            /// </summary>
            public void Load(System.IO.BinaryReader reader, int version)
            {
                playTime = reader.ReadInt64();
                gold = reader.ReadInt32();
                levelCleared = reader.ReadInt32();
                diffLevel = (DifficultyLevel)reader.ReadInt32();
            }
            public void Save(BinaryWriter writer)
            {
                writer.Write(playTime);
                writer.Write(gold);
                writer.Write(levelCleared);
                writer.Write((int)diffLevel);
            }

            /// <summary>
            /// Refreshes gold, difficulty and the cleared-level count from the story record. The
            /// ref parameter passes the struct without copying it, and a null record array counts
            /// as zero cleared levels.
            /// </summary>
            public void GetDataFromeStoryRecord(ref GameSaveData.StoryModeRecord record)
            {
                gold = record.gold;
                diffLevel = record.diffLevel;
                levelCleared = 0;
                if (record.levelRecords != null)
                {
                    for (int i = 0; i < record.levelRecords.Length; ++i)
                    {
                        if (record.levelRecords[i].cleared)
                            ++levelCleared;
                    }
                }
            }
        }
        
        /// <summary>
        /// This is a struct field, so changes must be made through the field itself or by ref. A
        /// copy held in a local variable is detached from this instance.
        /// </summary>
        public StoryModeRecord storyRecrod;
        public Header header;
        /// <summary>
        /// Written as High then Low after the story record, and read back only from version 291.
        /// </summary>
        public Flag64 archievements = new Flag64();

        /// <summary>
        /// These two counters are written as UInt16 values at the very end of the file. Saves
        /// before 291 leave both at 0.
        /// </summary>
        public ushort UsedGold;
        public ushort CriticalNum;

        #region queries
        /// <summary>
        /// These defaults apply when a save lacks a field: contrast is set to 0.5 for saves before
        /// 230, and cutscene stays true before 240. EnableRecord is not part of the saved data.
        /// </summary>
        private float _musicLevel = 1;
        private float _sfxLevel = 1;
        private float _voiceLevel = 1;
        private float _contrastLevel = 0.5f;
        private bool _vibration = true;
        private bool _cameraShake = true;
        private bool _enableRecord = true;
        private bool _cutscene = true;

        public GameSaveData()
        {
            archievements.SetAllFlag(false);
        }

        public float MusicLevel { get { return _musicLevel; } }
        public float SFXLevel { get { return _sfxLevel; } }
        public float VoiceLevel { get { return _voiceLevel; } }
        public float ContrastLevel { get { return _contrastLevel; } }

        public void SetSoundLevels(float musicLevel, float sfxLevel, float voiceLevel)
        {
            _musicLevel = musicLevel;
            _sfxLevel = sfxLevel;
            _voiceLevel = voiceLevel;
        }

        public void SetContrast(float contrast)
        {
            _contrastLevel = contrast;
            contrast = _contrastLevel + _contrastLevel;
            contrast *= contrast; //squareed functionales
        }

        public bool Vibration
        {
            set
            {
                _vibration = value;
            }
            get
            {
                return _vibration;
            }
        }

        public bool CameraShake
        {
            set
            {
                _cameraShake = value;
            }
            get
            {
                return _cameraShake;
            }
        }

        public bool EnableRecord
        {
            set
            {
                _enableRecord = value;
            }
            get
            {
                return _enableRecord;
            }
        }

        public bool CutScene
        {
            set
            {
                _cutscene = value;
            }
            get
            {
                return _cutscene;
            }
        }
        #endregion

        /// <summary>
        /// Builds a name from the difficulty number and the local time fields, unpadded and
        /// separated by dots. For example, Hard gives hx2_2_ followed by year, month, day, hour,
        /// minute and second.
        /// </summary>
        public static string GetNewSaveName(DifficultyLevel diffLevel)
        {
            DateTime dt = DateTime.Now;
            return string.Format("hx2_{0}_{1}.{2}.{3}.{4}.{5}.{6}.sav",
                (int)diffLevel, dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second);
        }

        /// <summary>
        /// Writes the newest layout, tagged so that Load reads it as version 291. The header is
        /// refreshed from the story record and has the elapsed play time added before it is
        /// written. BeginRecordPlayTime then starts the clock if it was not running. The writer is
        /// not disposed, so the stream stays open for the caller.
        /// </summary>
        public static void Save(FileStream stream, GameSaveData data)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            // BinaryWriter writes the string with a length prefix, which the ReadString calls in
            // Load and GetFileHeader expect.
            writer.Write("HurricaneX2.91");
            data.header.GetDataFromeStoryRecord(ref data.storyRecrod); //primary data settings.
            data.UpdatePlayTime();
            BeginRecordPlayTime();
            data.header.Save(writer);
            writer.Write(data.MusicLevel);
            writer.Write(data.SFXLevel);
            writer.Write(data.VoiceLevel);
            writer.Write(data.ContrastLevel);
            writer.Write(data.Vibration);
            writer.Write(data.CameraShake);
            writer.Write(data.CutScene);
            data.storyRecrod.Save(writer);
            writer.Write(data.archievements.High);
            writer.Write(data.archievements.Low);
            writer.Write(data.UsedGold);
            writer.Write(data.CriticalNum);
        }

        public void ResetData()
        {
            // Resets the instance to the same starting values CreateNewData uses: gold -1,
            // difficulty Max, 100 for HP, max HP and energy, and tutorial mode on with no tutorial
            // flags set. Settings and achievements are not touched.
            header = new Header();
            storyRecrod = new StoryModeRecord();
            storyRecrod.tutorialModeOn = true;
            storyRecrod.tutorialFlags = new Flag64();
            storyRecrod.tutorialFlags.SetAllFlag(false);
            storyRecrod.diffLevel = DifficultyLevel.Max;
            storyRecrod.lastMaxHP = 100f;
            storyRecrod.lastHP = 100f;
            storyRecrod.lastEnergy = 100f;
            storyRecrod.gold = -1;
            storyRecrod.levelRecords = null;
            storyRecrod.availableItems = new Flag64();
            storyRecrod.accquiredItems = new Flag64();
            storyRecrod.itemFreshNewFlags = new Flag64();
            storyRecrod.skillSlot0 = 0;
            storyRecrod.skillSlot1 = 0;
            storyRecrod.skillSlot2 = 0;

            storyRecrod.levelitemCount = new Dictionary<int, byte>();
        }
       
        static public GameSaveData CreateNewData()
        {

            // Settings keep their field defaults and achievements start cleared by the
            // constructor. items stays null until Save fills it.
            GameSaveData result = new GameSaveData();
            result.header = new Header();
            result.storyRecrod = new StoryModeRecord();
            result.storyRecrod.tutorialModeOn = true;
            result.storyRecrod.tutorialFlags = new Flag64();
            result.storyRecrod.tutorialFlags.SetAllFlag(false);
            result.storyRecrod.diffLevel = DifficultyLevel.Max;
            result.storyRecrod.lastMaxHP = 100f;
            result.storyRecrod.lastHP = 100f;
            result.storyRecrod.lastEnergy = 100f;
            result.storyRecrod.gold = -1;
            result.storyRecrod.levelRecords = null;
            result.storyRecrod.availableItems = new Flag64();
            result.storyRecrod.accquiredItems = new Flag64();
            result.storyRecrod.itemFreshNewFlags = new Flag64();
            result.storyRecrod.skillSlot0 = 0;
            result.storyRecrod.skillSlot1 = 0;
            result.storyRecrod.skillSlot2 = 0;
            result.storyRecrod.levelitemCount = new Dictionary<int, byte>();
            return result;
        }


        /// <summary>
        /// Load the save header from file.
        /// </summary>
        static public Header GetFileHeader(FileStream stream)
        {

            // Unlike Load, an unrecognised string does not throw here; it keeps version 100.
            // Anything below 220, including the older strings not matched here, gets a zeroed
            // header on Normal, because header fields are read only from 220.
            int version = 100;
            // The reader is not disposed, so the stream stays open and is left positioned just
            // after what was read.
            BinaryReader reader = new BinaryReader(stream);
            string verstr = reader.ReadString();
            if (verstr == "HurricaneX2.91")
            {
                version = 291;
            }
            else if (verstr == "HurricaneX2.9")
            {
                version = 290;
            }
            else if (verstr == "HurricaneX2.8")
            {
                version = 280;
            }
            else if (verstr == "HurricaneX2.7")
            {
                version = 270;
            }
            if (verstr == "HurricaneX2.6")
            {
                version = 260;
            }
            else if (verstr == "HurricaneX2.5")
            {
                version = 250;
            }
            else if (verstr == "HurricaneX2.4")
            {
                version = 240;
            }
            else if (verstr == "HurricaneX2.3")
            {
                version = 230;
            }
            else if (verstr == "HurricaneX2.2")
            {
                version = 220;
            }
            Header result = new Header();
            if (version < 220)
            {
                result.gold = 0;
                result.levelCleared = 0;
                result.playTime = 0;
                result.diffLevel = DifficultyLevel.Normal;
            }
            else
            {
                result.Load(reader, version);
            }

            return result;
        }

        /// <summary>
        /// Shared by all instances: the tick at which the current play-time span began, and whether
        /// a span is open.
        /// </summary>
        static int s_timeTick = 0;
        static bool _playTimeRecording = false;
        /// <summary>
        /// Does nothing while a span is already open, so repeated calls do not restart the count.
        /// </summary>
        public static void BeginRecordPlayTime()
        {
            if (_playTimeRecording) return;
            _playTimeRecording = true;
            s_timeTick = Environment.TickCount;
        }

        /// <summary>
        /// Returns the milliseconds since the span began, or 0 if no span is open. With
        /// continueRecord the span restarts at the current tick, so the same interval is never
        /// counted twice. Without it the span closes.
        /// </summary>
        public static int EndRecordPlayTime(bool continueRecord)
        {
            if (!_playTimeRecording)
                return 0;
            int ct = Environment.TickCount;
            int result = ct - s_timeTick;
            if (continueRecord)
            {
                s_timeTick = ct;
            }
            else
            {
                _playTimeRecording = false;
            }
            return result;
        }

        public void UpdatePlayTime()
        {
            // Keeps the span open, so repeated calls each add only the interval since the previous
            // call.
            header.playTime += EndRecordPlayTime(true);
        }

        /// <summary>
        /// Maps the leading string to a version number and throws for any string not listed. Each
        /// later section is read only if that version wrote it, while the sound levels, vibration,
        /// camera shake and story record are always read. The reader is not disposed.
        /// </summary>
        static public GameSaveData Load(FileStream stream)
        {
            int version = 100;
            BinaryReader reader = new BinaryReader(stream);
            string verstr = reader.ReadString();
            if (verstr == "HurricaneX2.91")
            {
                version = 291;
            }
            else if (verstr == "HurricaneX2.9")
            {
                version = 290;
            }
            else if (verstr == "HurricaneX2.8")
            {
                version = 280;
            }
            else if (verstr == "HurricaneX2.7")
            {
                version = 270;
            }
            else if (verstr == "HurricaneX2.6")
            {
                version = 260;
            }
            else if (verstr == "HurricaneX2.5")
            {
                version = 250;
            }
            else if (verstr == "HurricaneX2.4")
            {
                version = 240;
            }
            else if (verstr == "HurricaneX2.3")
            {
                version = 230;
            }
            else if (verstr == "HurricaneX2.2")
            {
                version = 220;
            }
            else if (verstr == "HurricaneX2.1")
            {
                version = 210;
            }
            else if (verstr == "HurricaneX2.0")
            {
                version = 200;
            }
            else if (verstr == "HurricaneX1.9")
            {
                version = 190;
            }
            else if (verstr == "HurricaneX1.7")
            {
                version = 170;
            }
            else if (verstr == "HurricaneX1.6")
            {
                version = 160;
            }
            else if (verstr == "HurricaneX1.5")
            {
                version = 150;
            }
            else if (verstr == "HurricaneX1.4")
            {
                version = 140;
            }
            else if (verstr == "HurricaneX1.3")
            {
                version = 130;
            }
            else if (verstr == "HurricaneX1.2")
            {
                version = 120;
            }
            else
            {
                throw (new Exception("invalid save data"));
            }
            // Starts from a blank instance, so fields that an old save lacks keep their defaults.
            GameSaveData result = new GameSaveData();
            result.header = new Header();
            result.storyRecrod = new StoryModeRecord();
            result.storyRecrod.tutorialFlags = new Flag64();
            result.storyRecrod.availableItems = new Flag64();
            result.storyRecrod.accquiredItems = new Flag64();
            result.storyRecrod.itemFreshNewFlags = new Flag64();
            result.storyRecrod.skillSlot0 = 0;
            result.storyRecrod.skillSlot1 = 0;
            result.storyRecrod.skillSlot2 = 0;
            
            if (version >= 220)
            {
                result.header.Load(reader, version);
            }
            // The three reads run left to right as music, SFX and voice, matching the order Save
            // writes them.
            result.SetSoundLevels(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
            if (version >= 230)
            {
                result.SetContrast(reader.ReadSingle());
            }
            else
            {
                result.SetContrast(0.5f);
            }
            result.Vibration = reader.ReadBoolean();
            result.CameraShake = reader.ReadBoolean();
            if (version >= 240)
            {
                result.CutScene = reader.ReadBoolean();
            }
            result.storyRecrod.Load(reader, version);
            if (version >= 291)
            {
                result.archievements.Init(reader.ReadUInt32(), reader.ReadUInt32());
                result.UsedGold =  reader.ReadUInt16();
                result.CriticalNum = reader.ReadUInt16();
            }
            //fix to have header equipped
            if (version < 220)
            {
                // Play time cannot be recovered from these saves. Gold, difficulty and the cleared
                // count are taken from the story record just loaded.
                result.header.playTime = 0;
                result.header.GetDataFromeStoryRecord(ref result.storyRecrod);
            }
            return result;
        }
    }
}
