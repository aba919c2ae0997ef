// Example for the two libraries: saves a new game to the path given on the command line, reads
// its header and the save back, then fits a LisPSM shadow matrix for a camera and a light.
using System;
using System.IO;
using Microsoft.Xna.Framework;
using com.talrerex.HurricaneXOL.Base;
using com.talrerex.HurricaneXOL.Engine;
using com.talrerex.HurricaneXOL.Protocols;
using Engine.Base;

namespace ProtocolsExample
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Exactly one argument, the save file path, is accepted; no argument or more than one
            // prints the usage line and ends with exit code 1 before any file is touched.
            if (args.Length != 1)
            {
                Console.WriteLine("usage: ProtocolsExample <save file path>");
                return 1;
            }
            string path = args[0];

            // The save starts as new-game data and is then changed: level 1 is marked cleared with
            // a best total of 2100, level 2 gets only its ID and its three ranks, and the three
            // sound levels get 0.8, 0.6 and 1.
            GameSaveData data = GameSaveData.CreateNewData();
            data.storyRecrod.diffLevel = GameSaveData.DifficultyLevel.Normal;
            data.storyRecrod.gold = 250;
            data.storyRecrod.levelRecords = new GameSaveData.StoryModeRecord.LevelRecord[2];
            data.storyRecrod.levelRecords[0].ID = 1;
            data.storyRecrod.levelRecords[0].missionClearFlags = new Flag32();
            data.storyRecrod.levelRecords[0].cleared = true;
            data.storyRecrod.levelRecords[0].bestTotal = 2100;
            data.storyRecrod.levelRecords[0].bestranknormal = GameSaveData.Rank.A;
            data.storyRecrod.levelRecords[1].ID = 2;
            data.storyRecrod.levelRecords[1].missionClearFlags = new Flag32();
            data.storyRecrod.levelRecords[1].bestrankeasy = GameSaveData.Rank.N;
            data.storyRecrod.levelRecords[1].bestranknormal = GameSaveData.Rank.N;
            data.storyRecrod.levelRecords[1].bestrankhard = GameSaveData.Rank.N;
            data.SetSoundLevels(0.8f, 0.6f, 1f);
            // File.Create makes the file or truncates an existing one, and the using block closes
            // it, so the save is on disk before the file is opened again for reading.
            using (FileStream stream = File.Create(path))
            {
                GameSaveData.Save(stream, data);
            }

            GameSaveData.Header header;
            // The header and the full save are each read through a newly opened stream that starts
            // at byte 0, so Load does not depend on how far GetFileHeader read.
            using (FileStream stream = File.OpenRead(path))
            {
                header = GameSaveData.GetFileHeader(stream);
            }
            Console.WriteLine("header: difficulty {0}, gold {1}, levels cleared {2}, play time {3} ms",
                header.diffLevel, header.gold, header.levelCleared, header.playTime);

            GameSaveData loaded;
            using (FileStream stream = File.OpenRead(path))
            {
                loaded = GameSaveData.Load(stream);
            }
            GameSaveData.StoryModeRecord record = loaded.storyRecrod;
            // lastHP and lastMaxHP are not set above, so they print whatever CreateNewData and the
            // save and load give them.
            Console.WriteLine("save: difficulty {0}, gold {1}, hp {2}/{3}, music {4}, sfx {5}, voice {6}",
                record.diffLevel, record.gold, record.lastHP, record.lastMaxHP,
                loaded.MusicLevel, loaded.SFXLevel, loaded.VoiceLevel);
            foreach (GameSaveData.StoryModeRecord.LevelRecord level in record.levelRecords)
            {
                Console.WriteLine("level {0}: cleared {1}, best total {2}, rank (normal) {3}",
                    level.ID, level.cleared, level.bestTotal, level.bestranknormal);
            }

            ViewState view = new ViewState();
            view.eye = new Vector3(0f, 8f, 20f);
            // The camera looks from the eye at the origin, so dir is the normalized -eye: (0, -8,
            // -20) divided by about 21.54, giving about (0, -0.371, -0.928).
            view.dir = Vector3.Normalize(-view.eye);
            view.up = Vector3.UnitY;
            view.fovy = MathHelper.PiOver4;
            view.aspect = 4f / 3f;
            view.view = Math3D.MatrixLookAtRH(view.eye, Vector3.Zero, view.up);
            // XNA matrices act on row vectors, so view * projection applies the view first; depth
            // runs from 1 to 60.
            Matrix viewProj = view.view * Math3D.MatrixPerspectiveFovRH(view.fovy, view.aspect, 1f, 60f);
            view.invView = Matrix.Invert(view.view);
            view.invViewProj = Matrix.Invert(viewProj);
            // The method gets the array itself, so it can fill the six planes of view.frustum but
            // cannot replace the array.
            Math3D.FrustumFromViewProjMatrix(view.frustum, viewProj);

            // The box spans 20 by 6 by 20 units. Its farthest corners from the eye, such as (10,
            // -1, -10), are 10, 9 and 30 units off on the three axes, so they lie about 32.9 units
            // away, inside the 60 unit far plane.
            AABB scene = new AABB();
            scene.min = new Vector3(-10f, -1f, -10f);
            scene.max = new Vector3(10f, 5f, 10f);
            // The light points mostly down: (-0.3, -1, -0.4) has a length of about 1.118, which
            // gives about (-0.268, -0.894, -0.358).
            Vector3 light = Vector3.Normalize(new Vector3(-0.3f, -1f, -0.4f));

            LisPSM lisPSM = new LisPSM();
            lisPSM.UpdateSceneBound(ref scene, view, light);
            // A ref argument must be assigned before the call, hence the identity start; the
            // matrix is printed only when the call returns true.
            Matrix shadow = Matrix.Identity;
            if (lisPSM.CalculateShadowMatrix(view, ref light, ref shadow))
            {
                Console.WriteLine("shadow matrix: {0}", shadow);
            }
            else
            {
                Console.WriteLine("the camera does not see the scene: no shadow matrix");
            }
            return 0;
        }
    }
}
