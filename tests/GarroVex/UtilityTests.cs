/*
 * Tests for two editor utilities that work on files in a temporary folder. BuildFXC reads an
 * effect list under the content folder and writes a batch script of shader commands.
 * ProcessPreloadingSetDumpFile reads a set file's Arena entries and merges in the meshes and
 * textures named by each effect's sfx file. Each test builds its own folder tree in the
 * constructor, and Dispose deletes it.
 */
using System;
using System.IO;
using System.Xml;
using EditorCommon;
using Xunit;

namespace Tests.Editor
{
    public class UtilityTests : IDisposable
    {
        /// <summary>
        /// The name is random, so each instance has its own folder.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public UtilityTests()
        {
            Directory.CreateDirectory(Path.Combine(_root, "Content/data"));
            Directory.CreateDirectory(Path.Combine(_root, "art/sfx"));
        }

        public void Dispose()
        {
            // The delete is recursive, so scripts and lists written by a test go with the folder.
            Directory.Delete(_root, true);
        }

        private string Write(string path, string text)
        {
            string full = Path.Combine(_root, path);
            // Creates any missing parent folders first, so tests can write into paths such as a/b
            // that the constructor did not make.
            Directory.CreateDirectory(Path.GetDirectoryName(full));
            File.WriteAllText(full, text);
            return full;
        }

        [Fact]
        public void G11_BuildFXC_WritesTheCompileScript()
        {
            Write("Content/data/Effects.Preload.xml", "<root><effect>water</effect></root>");
            string bat = Path.Combine(_root, "tools/build.bat");
            Directory.CreateDirectory(Path.GetDirectoryName(bat));

            string error;
            // The content path ends with a slash, and the script goes to tools, a sibling of
            // Content. That is why the script's paths start with "..".
            Assert.True(EditorCommon.Utility.BuildFXC(Path.Combine(_root, "Content") + "/", bat, out error));
            Assert.Equal("", error);

            string[] lines = File.ReadAllLines(bat);
            // The script has 18 lines: one delete line, fourteen fixed lines for the built-in
            // shaders, one for the listed effect "water", and two more. Of those two, the last
            // copies the hlsl files.
            Assert.Equal(18, lines.Length);
            Assert.Equal("del ..\\Content\\data\\shaders\\*.fxc /s /f", lines[0]);
            Assert.Equal("call fxc /T fx_2_0 /O3 /Fo ..\\Content\\data\\shaders\\_Billboard.fxc ..\\Content\\data\\shaders\\_Billboard.fx", lines[1]);
            Assert.Equal("copy ..\\Content\\data\\shaders\\_ZFill.fx ..\\Content\\data\\shaders\\preload /Y", lines[14]);
            // The entry from the preload list comes after the built-in shader lines.
            Assert.Equal("call fxc /T fx_2_0 /O3 /Fo..\\Content\\data\\shaders\\water.fxc ..\\Content\\data\\shaders\\water.fx", lines[15]);
            Assert.Equal("copy ..\\Content\\data\\shaders\\*.hlsl ..\\Content\\data\\shaders\\preload /Y", lines[17]);
        }

        /// <summary>Script paths are relative to the script's folder, "." when it holds the shaders.</summary>
        [Theory]
        [InlineData("Content", ".\\data\\shaders")]
        [InlineData("Content/data/shaders/sub", "..")]
        [InlineData("a/b", "..\\..\\Content\\data\\shaders")]
        public void BuildFXC_PathsAreRelativeToTheScript(string scriptFolder, string shaders)
        {
            Write("Content/data/Effects.Preload.xml", "<root/>");
            // The script file already exists, and BuildFXC overwrites it. The a/b row goes up two
            // levels to the root and then down into Content.
            string bat = Write(scriptFolder + "/build.bat", "");

            string error;
            Assert.True(EditorCommon.Utility.BuildFXC(Path.Combine(_root, "Content") + "/", bat, out error));
            Assert.Equal("del " + shaders + "\\*.fxc /s /f", File.ReadAllLines(bat)[0]);
        }

        [Theory]
        [InlineData(null)]
        [InlineData("<root><effect>")]
        public void BuildFXC_ReportsAMissingOrBrokenListAndWritesNothing(string list)
        {
            // The null row writes no list file, and the other row writes a list that breaks off
            // with its elements unclosed.
            if (list != null)
            {
                Write("Content/data/Effects.Preload.xml", list);
            }
            string bat = Path.Combine(_root, "build.bat");

            string error;
            Assert.False(EditorCommon.Utility.BuildFXC(Path.Combine(_root, "Content") + "/", bat, out error));
            Assert.NotEqual("", error);
            // On failure, no script file is created at all.
            Assert.False(File.Exists(bat));
        }

        [Fact]
        public void G12_ProcessPreloadingSetDumpFile_MergesTheEffectsResourcesIntoTheArena()
        {
            // Two StaticMesh, one SkinMesh, one Billboard, one of another creator, one particle
            // system and four lights in different forms. Only some of them add entries.
            Write("art/sfx/fire.sfx", "<root>" +
                "<appearance creator='StaticMesh' param1='c'/><appearance creator='StaticMesh' param1='a'/>" +
                "<appearance creator='SkinMesh' param1='k'/><appearance creator='Billboard' texture='t2'/>" +
                "<appearance creator='Other' param1='o'/><particlesystem texture='t1'/>" +
                "<light type='2' texture='t3'/><light type='1' texture='t4'/><light type='3' texture=''/><light texture='t8'/></root>");
            Write("art/sfx/smoke.sfx", "<root><particlesystem texture='t5'/><particlesystem texture='t2'/><light type='x' texture='t6'/></root>");
            // The effect list holds an empty entry and a name with no sfx file. Both are passed
            // over without an error.
            string set = Write("set.xml", "<root><Arena static_meshes='a;b;' skin_meshes='' textures='t1;t1' effects='fire;;smoke;missing'/>" +
                "<Arena static_meshes='' skin_meshes='' textures='' effects=''/></root>");

            EditorCommon.Utility.ProcessPreloadingSetDumpFile(set, Path.Combine(_root, "art"));

            XmlDocument doc = new XmlDocument();
            doc.Load(set);
            XmlAttributeCollection arena = doc.SelectSingleNode("root/Arena").Attributes;
            // From fire, "a" is already listed and "c" is added. The trailing empty entry of
            // "a;b;" is dropped.
            Assert.Equal("a;b;c", arena["static_meshes"].Value);
            Assert.Equal("k", arena["skin_meshes"].Value);
            // The existing "t1;t1" stays as it is. Then come Billboard t2, the type-2 light's t3
            // and smoke's t5. The particle textures t1 and t2 are already present, and the other
            // lights add nothing.
            Assert.Equal("t1;t1;t2;t3;t5", arena["textures"].Value);
            // The second Arena has no effects, so its empty attributes stay empty.
            Assert.Equal("", doc.SelectNodes("root/Arena")[1].Attributes["textures"].Value);
        }

        [Fact]
        public void ProcessPreloadingSetDumpFile_LeavesTheFileWhenAnArenaLacksAnAttribute()
        {
            string text = "<root><Arena static_meshes='a' skin_meshes='' textures='' effects=''/><Arena static_meshes='' textures='' effects=''/></root>";
            string set = Write("set.xml", text);

            // The second Arena lacks skin_meshes, and the call throws before it writes anything.
            // The text check that follows confirms the file is unchanged.
            Assert.Throws<NullReferenceException>(() => EditorCommon.Utility.ProcessPreloadingSetDumpFile(set, Path.Combine(_root, "art")));
            Assert.Equal(text, File.ReadAllText(set));

            // A set file that does not exist is not created.
            EditorCommon.Utility.ProcessPreloadingSetDumpFile(Path.Combine(_root, "none.xml"), _root);
            Assert.False(File.Exists(Path.Combine(_root, "none.xml")));
        }
    }
}
