/*
 * Tests for GameSaveData that write saves to temporary files, read them back through Load or the
 * header reader, and compare field values. WithFile owns each temporary file and requires every
 * read to consume the whole stream, so the header-only reader seeks to the end after reading.
 * WriteOldSave builds the byte layout of each older version by hand, so Load is checked against
 * every version gate. The remaining tests pin ClearRecord's score and rank numbers, the static
 * play-time recorder, save names and ResetData.
 */
using System;
using System.IO;
using System.Threading;
using com.talrerex.HurricaneXOL.Protocols;
using Engine.Base;
using Xunit;
using Rank = com.talrerex.HurricaneXOL.Protocols.GameSaveData.Rank;
using Difficulty = com.talrerex.HurricaneXOL.Protocols.GameSaveData.DifficultyLevel;

namespace Tests.Protocols
{
    /// <summary>Play time recording is static: the save tests run in one class.</summary>
    public class SaveDataTests
    {
        /// <summary>
        /// Runs one write and one read against a fresh temporary file. The writer's stream is
        /// disposed before the file is reopened read-only, and the file is deleted in the finally
        /// block even when a read throws, as in the rejected-version test.
        /// </summary>
        private static T WithFile<T>(Action<FileStream> write, Func<FileStream, T> read)
        {
            string file = Path.GetTempFileName();
            try
            {
                using (FileStream stream = File.Create(file))
                {
                    write(stream);
                }
                using (FileStream stream = File.OpenRead(file))
                {
                    T result = read(stream);
                    // Fails the test if the reader leaves any bytes unread, which catches a layout
                    // that is shorter than what was written.
                    Assert.Equal(stream.Length, stream.Position);
                    return result;
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>Reads the header, then skips the rest of the save.</summary>
        private static GameSaveData.Header HeaderOf(FileStream stream)
        {
            GameSaveData.Header header = GameSaveData.GetFileHeader(stream);
            // Without this seek the full-consumption check in WithFile would fail, because the
            // header is only the start of the file.
            stream.Seek(0, SeekOrigin.End);
            return header;
        }

        [Fact]
        public void P1_GameSaveData_SaveThenLoadKeepsTheGame()
        {
            GameSaveData data = GameSaveData.CreateNewData();
            data.storyRecrod.gold = 250;
            data.storyRecrod.levelRecords = new GameSaveData.StoryModeRecord.LevelRecord[1];
            data.storyRecrod.levelRecords[0].ID = 3;
            data.storyRecrod.levelRecords[0].missionClearFlags = new Flag32();
            data.storyRecrod.levelRecords[0].cleared = true;
            data.storyRecrod.levelRecords[0].bestrankhard = Rank.B;
            data.storyRecrod.levelitemCount.Add(3, 2);
            data.storyRecrod.armySlot0 = 4;
            data.archievements.SetFlag(40, true);
            data.UsedGold = 12;
            data.SetSoundLevels(0.5f, 0.25f, 0.75f);
            data.SetContrast(0.3f);
            data.CutScene = false;

            // Saves twice because each WithFile call uses its own temporary file: this one reads
            // only the header.
            GameSaveData.Header header = WithFile(s => GameSaveData.Save(s, data), HeaderOf);
            Assert.Equal(250, header.gold);
            Assert.Equal(1, header.levelCleared);
            // The header is expected to report Max while the loaded record below reports Hard for
            // the same data.
            Assert.Equal(Difficulty.Max, header.diffLevel);

            GameSaveData loaded = WithFile(s => GameSaveData.Save(s, data), GameSaveData.Load);
            GameSaveData.StoryModeRecord record = loaded.storyRecrod;
            Assert.Equal(Difficulty.Hard, record.diffLevel);
            Assert.Equal(250, record.gold);
            // Neither tutorialModeOn nor lastHP is set above, so these values come from
            // CreateNewData and must survive the round trip.
            Assert.True(record.tutorialModeOn);
            Assert.Equal(100f, record.lastHP);
            Assert.Equal(3, record.levelRecords[0].ID);
            Assert.True(record.levelRecords[0].cleared);
            Assert.Equal(Rank.B, record.levelRecords[0].bestrankhard);
            Assert.Equal(64, record.items.Length);
            Assert.Equal(2, record.levelitemCount[3]);
            Assert.Equal(4, record.armySlot0);
            Assert.True(loaded.archievements.IsFlagEnabled(40));
            Assert.Equal(12, loaded.UsedGold);
            Assert.Equal(0.25f, loaded.SFXLevel);
            Assert.Equal(0.3f, loaded.ContrastLevel);
            Assert.False(loaded.CutScene);
            Assert.True(loaded.Vibration && loaded.CameraShake);
        }

        /// <summary>Writes a save in the layout of an older version, as those versions wrote it.</summary>
        private static void WriteOldSave(Stream stream, string verstr, int v)
        {
            // The writer is never disposed here; WithFile disposes the underlying stream after
            // this returns.
            BinaryWriter w = new BinaryWriter(stream);
            // BinaryWriter writes the version string with a length prefix, and Load uses that
            // string to choose which of the gated blocks below to expect.
            w.Write(verstr);
            if (v >= 220)
            {
                // The header block only exists from 220 on; the playTime of 5000 and gold of 77
                // written here are what the final header assertions check.
                w.Write(5000L); w.Write(77); w.Write(1); w.Write(1);
            }
            w.Write(0.9f); w.Write(0.8f); w.Write(0.7f);
            // The tests expect ContrastLevel 0.25 only from 230 on and the default 0.5 before, so
            // this float is read as contrast.
            if (v >= 230) w.Write(0.25f);
            w.Write(false); w.Write(true);
            // Before 240 this bool is absent and CutScene is expected to stay true.
            if (v >= 240) w.Write(false);
            if (v >= 150)
            {
                // From 150 on the tutorial flags are written as 0u then 3u, and tutorialFlags.Low
                // is expected to be 3.
                w.Write(1); w.Write(false); w.Write(0u); w.Write(3u);
                // From 150 on the order is 120 then 90, the reverse of the pre-150 layout, yet
                // both must load as lastMaxHP 120 and lastHP 90; the 77 here is the story gold.
                w.Write(120f); w.Write(90f); w.Write(50f); w.Write(77);
                // One level record with ID 4 follows the count of 1.
                w.Write(1); w.Write(4); w.Write(2u);
                if (v >= 260)
                {
                    // From 260 on the record tail holds bestTotal 2100 and three rank values; the
                    // test expects 1 to load as Rank.A for easy and 2 as Rank.B for normal.
                    w.Write(2100); w.Write(1); w.Write(2); w.Write(3);
                }
                else if (v >= 250)
                {
                    // The 250 layout carries three extra ints before bestTotal 2100 and a single
                    // rank value, which is expected to load as Rank.A for easy, with normal left
                    // at Rank.N.
                    w.Write(100); w.Write(200); w.Write(300); w.Write(2100); w.Write(1);
                }
                else
                {
                    // Before 250 the tail is only filler ints, and its length depends on the
                    // version: 10 ints from 210, 7 from 200, otherwise 5.
                    for (int i = 0; i < (v >= 210 ? 10 : v >= 200 ? 7 : 5); i++) w.Write(i);
                }
                if (v >= 160)
                {
                    // The 40 is expected back as lastScrollControllerPos; older saves fall back to
                    // 30.
                    w.Write(2); w.Write(3); w.Write(40);
                }
                if (v >= 170)
                {
                    w.Write(0u); w.Write(1u); w.Write(0u); w.Write(3u);
                    // Of these five ints the third, 9, is expected as skillSlot2.
                    w.Write(7); w.Write(8); w.Write(9); w.Write(10); w.Write(11);
                }
                if (v >= 190)
                {
                    w.Write(0u); w.Write(2u);
                    // One item entry follows. Before 270 its second byte, 2, is the expected
                    // upgradeMax; from 270 the extra byte 3 is expected instead.
                    w.Write(1); w.Write((byte)1); w.Write((byte)2);
                    if (v >= 270) w.Write((byte)3);
                    if (v >= 280)
                    {
                        // A one-entry map (key 4, byte value 5), so levelitemCount must hold one
                        // entry only from 280 on.
                        w.Write(1); w.Write(4); w.Write((byte)5);
                    }
                    // Before 290 armySlot0 is expected to stay -1.
                    if (v >= 290) w.Write(6);
                }
            }
            else
            {
                // The pre-150 layout starts with 12 zero bytes and has no gold or level records,
                // so gold stays 0 and levelRecords stays null.
                w.Write(new byte[12]); w.Write(0u); w.Write(3u);
                w.Write(90f); w.Write(120f); w.Write(50f);
                // Present from 130; tutorialModeOn is expected true only for older saves that lack
                // this bool.
                if (v >= 130) w.Write(false);
                // From 140 this int is present and diffLevel is expected as Normal; older saves
                // load as Easy.
                if (v >= 140) w.Write(1);
            }
        }

        [Theory]
        [InlineData("HurricaneX1.2", 120)]
        [InlineData("HurricaneX1.3", 130)]
        [InlineData("HurricaneX1.4", 140)]
        [InlineData("HurricaneX1.5", 150)]
        [InlineData("HurricaneX1.6", 160)]
        [InlineData("HurricaneX1.7", 170)]
        [InlineData("HurricaneX1.9", 190)]
        [InlineData("HurricaneX2.0", 200)]
        [InlineData("HurricaneX2.1", 210)]
        [InlineData("HurricaneX2.2", 220)]
        [InlineData("HurricaneX2.3", 230)]
        [InlineData("HurricaneX2.4", 240)]
        [InlineData("HurricaneX2.5", 250)]
        [InlineData("HurricaneX2.6", 260)]
        [InlineData("HurricaneX2.7", 270)]
        [InlineData("HurricaneX2.8", 280)]
        [InlineData("HurricaneX2.9", 290)]
        public void Load_ReadsEachOlderLayout(string verstr, int v)
        {
            GameSaveData data = WithFile(s => WriteOldSave(s, verstr, v), GameSaveData.Load);
            GameSaveData.StoryModeRecord r = data.storyRecrod;
            Assert.Equal(90f, r.lastHP);
            Assert.Equal(120f, r.lastMaxHP);
            Assert.Equal(v < 130, r.tutorialModeOn);
            Assert.Equal(v >= 140 ? Difficulty.Normal : Difficulty.Easy, r.diffLevel);
            Assert.Equal(3u, r.tutorialFlags.Low);
            Assert.Equal(v >= 150 ? 77 : 0, r.gold);
            // Header gold and levelCleared are expected from 150 on even though the header block
            // only exists from 220, so Load must fill them from the story record.
            Assert.Equal(v >= 150 ? 77 : 0, data.header.gold);
            Assert.Equal(v >= 150 ? 1 : 0, data.header.levelCleared);
            Assert.Equal(v >= 160 ? 40 : 30, r.lastScrollControllerPos);
            Assert.Equal(v >= 230 ? 0.25f : 0.5f, data.ContrastLevel);
            Assert.Equal(v < 240, data.CutScene);
            if (v >= 150)
            {
                Assert.Equal(4, r.levelRecords[0].ID);
                Assert.Equal(v >= 250 ? 2100 : 0, r.levelRecords[0].bestTotal);
                Assert.Equal(v >= 250 ? Rank.A : Rank.N, r.levelRecords[0].bestrankeasy);
                Assert.Equal(v >= 260 ? Rank.B : Rank.N, r.levelRecords[0].bestranknormal);
            }
            else
            {
                Assert.Null(r.levelRecords);
            }
            Assert.Equal(v >= 170 ? 9 : 0, r.skillSlot2);
            if (v >= 190)
            {
                Assert.Equal(v >= 270 ? 3 : 2, r.items[0].upgradeMax);
                Assert.Equal(v >= 280 ? 1 : 0, r.levelitemCount.Count);
                Assert.Equal(v >= 290 ? 6 : -1, r.armySlot0);
            }

            // The header reader, unlike Load, only sees gold and playTime when the header block
            // itself exists.
            GameSaveData.Header header = WithFile(s => WriteOldSave(s, verstr, v), HeaderOf);
            Assert.Equal(v >= 220 ? 77 : 0, header.gold);
            Assert.Equal(v >= 220 ? 5000L : 0L, header.playTime);
        }

        [Fact]
        public void Load_RejectsAnUnknownVersion()
        {
            // A save that holds nothing but an unknown version string must make Load throw a plain
            // Exception before it reads further.
            Exception ex = Assert.Throws<Exception>(() => WithFile(s => new BinaryWriter(s).Write("HurricaneX0.1"), GameSaveData.Load));
            Assert.Equal("invalid save data", ex.Message);
        }

        [Fact]
        public void PlayTime_IsRecordedBetweenBeginAndEnd()
        {
            // Play time is static, so this first call clears anything left by another test; after
            // it, ending again returns 0.
            GameSaveData.EndRecordPlayTime(false);
            Assert.Equal(0, GameSaveData.EndRecordPlayTime(true));
            GameSaveData.BeginRecordPlayTime();
            // The 50 ms sleep sets the lower bound of 40 below, which leaves some slack for timer
            // resolution.
            Thread.Sleep(50);
            GameSaveData data = GameSaveData.CreateNewData();
            data.UpdatePlayTime();
            Assert.InRange(data.header.playTime, 40L, 5000L);
            Assert.InRange(GameSaveData.EndRecordPlayTime(false), 0, 1000);
            // Ending stops recording, so a second end returns 0.
            Assert.Equal(0, GameSaveData.EndRecordPlayTime(false));
        }

        [Fact]
        public void NewSaveName_AndResetData()
        {
            // The name is hx2_, a field expected as 1 for Normal, a four-digit field, five
            // dot-separated one- or two-digit fields, then .sav.
            Assert.Matches(@"^hx2_1_\d{4}(\.\d{1,2}){5}\.sav$", GameSaveData.GetNewSaveName(Difficulty.Normal));
            GameSaveData data = GameSaveData.CreateNewData();
            data.storyRecrod.gold = 9;
            data.storyRecrod.levelRecords = new GameSaveData.StoryModeRecord.LevelRecord[2];
            // ResetData brings gold back to -1, nulls the level records, sets diffLevel to Max and
            // empties the item map.
            data.ResetData();
            Assert.Equal(-1, data.storyRecrod.gold);
            Assert.Null(data.storyRecrod.levelRecords);
            Assert.Equal(Difficulty.Max, data.storyRecrod.diffLevel);
            Assert.Empty(data.storyRecrod.levelitemCount);
        }

        private static GameSaveData.ClearRecord Clear(Difficulty difficulty, int players, int performance, int hurt, int time)
        {
            GameSaveData.ClearRecord record = new GameSaveData.ClearRecord();
            // Each record starts from a default ScoreRankList and ScoreSetting, so ranks and score
            // curves use their built-in values.
            record.Init(players, difficulty, new GameSaveData.ScoreRankList(), new GameSaveData.ScoreSetting());
            record.SetBaseScore(performance, hurt, time, 30);
            return record;
        }

        [Fact]
        public void P2_ClearRecord_ScoresAndRanksALevel()
        {
            GameSaveData.ClearRecord record = Clear(Difficulty.Hard, 2, 1000, 800, 600);
            record.maxCombos = 45;
            record.criticalHits = 3;
            record.cashAcquired = 40;
            // With Hard and two players each base score comes out at 1.3 times its input: 1000,
            // 800 and 600 become 1300, 1040 and 780, a total of 3120.
            Assert.Equal(1300 + 1040 + 780, record.TotalScore);
            Assert.Equal(Rank.C, record.TotalRank);
            Assert.Equal(29, record.ComboScore);
            Assert.Equal(292, record.CriticalScore);
            // TotalGold equals cashAcquired here, with no bonus added.
            Assert.Equal(40, record.TotalGold);

            GameSaveData.StoryModeRecord story = new GameSaveData.StoryModeRecord();
            story.gold = 5;
            story.levelRecords = new GameSaveData.StoryModeRecord.LevelRecord[3];
            for (int i = 0; i < 3; i++)
            {
                story.levelRecords[i].missionClearFlags = new Flag32();
            }
            story.levelRecords[0].cleared = true;
            story.levelRecords[2].clearBonus2 = true;
            story.levelRecords[1].fresh = true;
            GameSaveData.Header header = new GameSaveData.Header();
            // The story record is passed by ref and changed: the fresh level 1 stays uncleared but
            // gains mission flag value 1, and level 2 with only clearBonus2 set is not counted, so
            // levelCleared is 1.
            header.GetDataFromeStoryRecord(ref story);
            Assert.Equal(1, header.levelCleared);
            Assert.Equal(5, header.gold);
            Assert.False(story.levelRecords[1].cleared);
            Assert.Equal(1u, story.levelRecords[1].missionClearFlags.Data);
        }

        /// <summary>
        /// The same base scores drop in rank as players are added: 1000, 1000 and 500 give S alone,
        /// C with two and D with three.
        /// </summary>
        [Theory]
        [InlineData(Difficulty.Normal, 1, 1000, 1000, 500, Rank.S)]
        [InlineData(Difficulty.Normal, 1, 1000, 999, 0, Rank.B)]
        [InlineData(Difficulty.Normal, 1, 999, 0, 0, Rank.D)]
        [InlineData(Difficulty.Easy, 1, 1000, 600, 0, Rank.B)]
        [InlineData(Difficulty.Hard, 1, 1000, 1000, 100, Rank.A)]
        [InlineData(Difficulty.Normal, 2, 1000, 1000, 500, Rank.C)]
        [InlineData(Difficulty.Normal, 3, 1000, 1000, 500, Rank.D)]
        [InlineData(Difficulty.Easy, 2, 1000, 1000, 1000, Rank.B)]
        public void TotalRank_ScalesWithDifficultyAndPlayers(Difficulty difficulty, int players, int performance, int hurt, int time, Rank rank)
        {
            Assert.Equal(rank, Clear(difficulty, players, performance, hurt, time).TotalRank);
        }

        /// <summary>
        /// Each pair sits at a table boundary: combos under 10 score 0, and 90 or more jump to 200.
        /// Criticals are capped at 1000 from 6 on, and a negative count scores 0.
        /// </summary>
        [Theory]
        [InlineData(9, 0, 0, 0)]
        [InlineData(10, 10, 1, 150)]
        [InlineData(49, 45, 5, 750)]
        [InlineData(50, 60, 6, 1000)]
        [InlineData(89, 160, 7, 1000)]
        [InlineData(90, 200, -1, 0)]
        public void ComboAndCriticalTables(int combos, int comboScore, int criticals, int criticalScore)
        {
            Assert.Equal(comboScore, GameSaveData.ClearRecord.CountPlayerComboScore(combos));
            Assert.Equal(criticalScore, GameSaveData.ClearRecord.CountPlayerCriticalScore(criticals));
        }

        /// <summary>
        /// With the default ScoreSetting, a 30000 clear time or no damage gives 1000, and 360000 or
        /// 2000 damage gives 0. The midpoint of each range, 195000 and 1000, gives 450, not 500.
        /// </summary>
        [Theory]
        [InlineData(30000, 1000, 0, 1000)]
        [InlineData(360000, 0, 2000, 0)]
        [InlineData(195000, 450, 1000, 450)]
        public void TimeAndHurtScores_FallFromTopToBase(int clearTime, int timeScore, int damage, int hurtScore)
        {
            GameSaveData.ScoreSetting setting = new GameSaveData.ScoreSetting();
            Assert.Equal(timeScore, GameSaveData.ClearRecord.CountPlayerTimeScore(clearTime, setting));
            Assert.Equal(hurtScore, GameSaveData.ClearRecord.CountPlayerHurtScore(damage, setting));
        }
    }
}
