/*
 * Tests for content loading through the ContentPacker and FileSystem singletons. WritePack builds
 * gzip pack files in the layout the packer reads. The tests then check XML and object
 * deserialisation, stream loading, existence checks, file listing, path helpers and per-option
 * remapping between loose folders and packs. Both singletons keep state across tests, so each test
 * restores what it changes in a finally block: the pack is closed, BaseRoot is put back, and the
 * packing mode and remaps are reset. Lookups are expected to ignore case, and backslash paths
 * resolve only after EnableWinSlash.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using com.talrerex.HurricaneXOL.Engine;
using com.talrerex.HurricaneXOL.Engine.Packing;
using Engine.Base;
using Xunit;

namespace Tests.Com
{
    /// <summary>
    /// Sample is the XML deserialisation target. Its public fields match the Value and Name
    /// elements of SampleXml.
    /// </summary>
    public class Sample
    {
        public int Value;
        public string Name;
    }

    public class ContentTests
    {
        const string SampleXml = "<?xml version=\"1.0\"?><Sample><Value>7</Value><Name>seven</Name></Sample>";

        /// <summary>
        /// Writes a pack in the layout ContentPacker reads: 7 header bytes, an entry count, then per
        /// entry name, encrypt flag, offset, size and compressed size, then the gzip data.
        /// </summary>
        internal static string WritePack(params Tuple<string, string, bool>[] entries)
        {
            var blobs = new List<byte[]>();
            // The header starts as 7 magic bytes plus the 4-byte entry count. Each entry then adds
            // its length-prefixed name, one bool byte and three 4-byte ints, so after the loop
            // header is the offset of the first blob. Example: a one-character ASCII name takes 2
            // bytes, so its entry adds 2 + 1 + 12 = 15.
            int header = 7 + 4;
            foreach (var e in entries)
            {
                var gz = new MemoryStream();
                // The GZipStream is disposed before gz.ToArray, so the compressed data has been
                // flushed into gz. ToArray still works on the closed MemoryStream.
                using (var zip = new GZipStream(gz, CompressionMode.Compress))
                {
                    byte[] raw = Encoding.UTF8.GetBytes(e.Item2);
                    zip.Write(raw, 0, raw.Length);
                }
                blobs.Add(gz.ToArray());
                // The name goes into a scratch writer only to measure its length prefix plus its
                // UTF-8 bytes. This must equal what the real writer emits below, or every offset
                // would be wrong.
                var name = new MemoryStream();
                new BinaryWriter(name).Write(e.Item1);
                header += (int)name.Length + 1 + 12;
            }
            string path = Path.GetTempFileName();
            using (var w = new BinaryWriter(File.Create(path)))
            {
                // The magic is written as raw ASCII bytes, not as a length-prefixed string, so it
                // takes exactly 7 bytes.
                w.Write(Encoding.ASCII.GetBytes("PACK001"));
                w.Write(entries.Length);
                // offset starts at the end of the table and grows by each compressed length, so
                // each entry points at its blob in the order the blobs are appended.
                int offset = header;
                for (int i = 0; i < entries.Length; i++)
                {
                    w.Write(entries[i].Item1);
                    w.Write(entries[i].Item3);
                    w.Write(offset);
                    // The stored size is the uncompressed UTF-8 byte count, followed by the
                    // compressed length.
                    w.Write(Encoding.UTF8.GetByteCount(entries[i].Item2));
                    w.Write(blobs[i].Length);
                    offset += blobs[i].Length;
                }
                foreach (byte[] blob in blobs)
                    w.Write(blob);
            }
            return path;
        }

        [Fact]
        public void E10_ContentPacker_ReadsEntriesAsObjectXmlAndStream()
        {
            ContentPacker packer = ContentPacker.Instance;
            // Setting ContentFile points the shared packer at this pack; the finally block closes
            // it so no later test reads it.
            packer.ContentFile = WritePack(Tuple.Create("Data/Sample.xml", SampleXml, false),
                                           Tuple.Create("data/ui/main.txt", "plain text", false),
                                           Tuple.Create("data/secret.bin", "hidden", true));
            try
            {
                // "DATA/sample.XML" must find the entry stored as "Data/Sample.xml", so names are
                // matched without regard to case.
                Sample sample = packer.DeserializeGameData<Sample>("DATA/sample.XML");
                Assert.Equal(7, sample.Value);
                Assert.Equal("seven", packer.DeserializeGameDataXml("data/sample.xml").DocumentElement["Name"].InnerText);
                using (var reader = new StreamReader(packer.DeserializeGameDataStream("data/ui/main.txt")))
                    Assert.Equal("plain text", reader.ReadToEnd());
                // A missing entry must give null from all three readers rather than an exception.
                Assert.Null(packer.DeserializeGameData<Sample>("data/missing.xml"));
                Assert.Null(packer.DeserializeGameDataXml("data/missing.xml"));
                Assert.Null(packer.DeserializeGameDataStream("data/missing.xml"));
                Assert.True(packer.FileExist("Data/UI/Main.txt"));
                // An entry written with the encrypt flag must throw NotSupportedException when
                // read as a stream.
                Assert.Throws<NotSupportedException>(() => packer.DeserializeGameDataStream("data/secret.bin"));

                // The folder "UI" matches "data/ui/" without regard to case, and only the one file
                // under it is listed.
                Assert.Equal(new[] { "data/ui/main.txt" }, packer.GetFiles("UI"));
                // Backslash paths do not resolve until EnableWinSlash, after which both lookups
                // and deserialisation accept them.
                Assert.False(packer.FileExist("data\\ui\\main.txt"));
                packer.EnableWinSlash();
                Assert.True(packer.FileExist("data\\ui\\main.txt"));
                Assert.Equal(7, packer.DeserializeGameData<Sample>("data\\sample.xml").Value);

                packer.CloseGameDataPack(); // reopening rereads the table without the aliases
                Assert.False(packer.FileExist("data\\ui\\main.txt"));
                Assert.True(packer.FileExist("data/sample.xml"));
            }
            finally
            {
                packer.CloseGameDataPack();
            }
        }

        [Fact]
        public void E9_FileSystem_LoadsAndDeserializesFromContent()
        {
            // BaseRoot is pointed at a fresh temporary folder that holds one valid and one
            // malformed XML file. The old root is restored in finally.
            FileSystem fs = FileSystem.Instance;
            string oldRoot = FileSystem.BaseRoot;
            // The trailing slash matters: GetPath is expected to return root + "data/x.sce" with
            // no separator added between the two.
            string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(root + "data/items");
            File.WriteAllText(root + "data/items/sample.xml", SampleXml);
            File.WriteAllText(root + "data/items/broken.xml", "<Sample><Value>x</Value></Sample>");
            FileSystem.BaseRoot = root;
            try
            {
                // With PackingOptions.Default, files are read loose from under BaseRoot. A missing
                // file and a malformed file must both deserialise to null rather than throw.
                Assert.True(fs.FileExist(PackingOptions.Default, "data/items/sample.xml"));
                Assert.False(fs.FileExist(PackingOptions.Default, "data/items/none.xml"));
                Assert.Equal(7, fs.Deserialize<Sample>("data/items/sample.xml").Value);
                Assert.Null(fs.Deserialize<Sample>("data/items/none.xml"));
                Assert.Null(fs.Deserialize<Sample>("data/items/broken.xml"));
                // a path that exists as given is read from there
                Assert.Equal("seven", fs.Deserialize<Sample>(PackingOptions.Scene, root + "data/items/sample.xml").Name);
                var files = fs.GetFiles(PackingOptions.Default, "data/items");
                // The order of GetFiles is not relied on, so the list is sorted first. Entries
                // come back relative to BaseRoot with forward slashes.
                files.Sort();
                Assert.Equal(new[] { "data/items/broken.xml", "data/items/sample.xml" }, files);

                // GetPath puts BaseRoot in front, while GetDataPath and the Relative helpers
                // return paths relative to it under data/ or uidata/.
                Assert.Equal(root + "data/x.sce", fs.GetPath("data/{0}.sce", "x"));
                Assert.Equal("data/levels/a", fs.GetDataPath("levels/{0}", "a"));
                Assert.Equal("data/textures/t.png", fs.GetTexturePathRelative("t.png"));
                Assert.Equal("uidata/textures/b.png", fs.GetUITexPathRelative("b.png"));
                Assert.Equal("uidata/m.xml", fs.GetUIPathRelative("m.xml"));
                // A bare material name gets "data/materials/" and ".mtl" added. A name that
                // already starts with "materials/" gets only ".mtl". A name already ending in
                // ".mtl" is left as it is.
                Assert.Equal("data/materials/wood.mtl", fs.GetMaterialPathRelative("wood"));
                Assert.Equal("materials/wood.mtl", fs.GetMaterialPathRelative("materials/wood"));
                Assert.Equal("object/a.mtl", fs.GetMaterialPathRelative("object/a.mtl"));
                Assert.Equal(PackingOptions.Sfx, fs.GetPackingOptionsFromString("Sfx"));
                // "Mix" is accepted as a spelling of Misc, and any unknown name falls back to
                // Default.
                Assert.Equal(PackingOptions.Misc, fs.GetPackingOptionsFromString("Mix"));
                Assert.Equal(PackingOptions.Misc, fs.GetPackingOptionsFromString("Misc"));
                Assert.Equal(PackingOptions.Default, fs.GetPackingOptionsFromString("unknown"));
            }
            finally
            {
                FileSystem.BaseRoot = oldRoot;
            }
        }

        [Fact]
        public void FileSystem_PackingModeReadsThroughSetContentFileAndRemap()
        {
            FileSystem fs = FileSystem.Instance;
            string pack = WritePack(Tuple.Create("data/sample.xml", SampleXml, false));
            try
            {
                // SetContentFile attaches the pack to Gamedata and makes Gamedata remap to itself.
                // IsPackingMode routes reads through the pack, and GetPath then returns the entry
                // name unchanged.
                fs.SetContentFile(PackingOptions.Gamedata, pack, true);
                fs.IsPackingMode = true;
                Assert.Equal(PackingOptions.Gamedata, fs.Remap[PackingOptions.Gamedata]);
                Assert.Equal(7, fs.Deserialize<Sample>(PackingOptions.Gamedata, "data/sample.xml").Value);
                Assert.True(fs.FileExist(PackingOptions.Gamedata, "data/sample.xml"));
                Assert.Equal(new[] { "data/sample.xml" }, fs.GetFiles(PackingOptions.Gamedata, "data"));
                Assert.Equal("data/sample.xml", fs.GetPath(PackingOptions.Gamedata, "data/sample.xml"));
                // UI has no pack attached, so in packing mode LoadStream and GetFiles give null
                // for it.
                Assert.Null(fs.LoadStream(PackingOptions.UI, "data/sample.xml")); // no pack for UI
                Assert.Null(fs.GetFiles(PackingOptions.UI, "data"));

                // The log is captured so the test can check that detaching with an empty path logs
                // no missing-file message. Gamedata then remaps to Default, and the pack-only
                // entry no longer loads.
                string log = Path.GetTempFileName();
                Log.Instance.LogFile = log;
                fs.SetContentFile(PackingOptions.Gamedata, "", false); // back to the default folder
                Log.Instance.Close();
                Assert.DoesNotContain("does not exist", File.ReadAllText(log));
                Assert.Equal(PackingOptions.Default, fs.Remap[PackingOptions.Gamedata]);
                Assert.Null(fs.LoadStream(PackingOptions.Gamedata, "data/sample.xml"));

                fs.SetContentFile(PackingOptions.Gamedata, pack, true); // and to the pack again
                Assert.Equal(7, fs.Deserialize<Sample>(PackingOptions.Gamedata, "data/sample.xml").Value);

                // Remapping Material to Gamedata makes Material lookups read the Gamedata pack.
                fs.Remap[PackingOptions.Material] = PackingOptions.Gamedata;
                Assert.True(fs.FileExist(PackingOptions.Material, "data/sample.xml"));
                Assert.Equal(new[] { "data/sample.xml" }, fs.GetFiles(PackingOptions.Material, "data"));
            }
            finally
            {
                // The FileSystem singleton is shared, so packing mode, the Gamedata content file
                // and the Material remap are all put back here.
                fs.IsPackingMode = false;
                fs.SetContentFile(PackingOptions.Gamedata, "", false);
                fs.Remap[PackingOptions.Material] = PackingOptions.Default;
            }
        }
    }
}
