/*
 * Exercises the editor's Helper functions for XML attributes, vector text and paths on small nodes
 * built by Node, then checks the ServiceContainer. Attributes are written and read back through
 * the typed getters. The tests check how each getter treats a missing attribute, an empty one, a
 * wrong component count and text that is not a number. The path tests treat GetRelativePath and
 * GetAbsolutePath as inverses.
 */
using System;
using System.Xml;
using GarroVex;
using Microsoft.Xna.Framework;
using Xunit;

namespace Tests.Editor
{
    public class HelperTests
    {
        private static XmlNode Node(string attributes)
        {
            XmlDocument doc = new XmlDocument();
            // Attribute text is pasted straight into the tag, so single quotes work, and an empty
            // string gives a bare element.
            doc.LoadXml("<n " + attributes + "/>");
            return doc.DocumentElement;
        }

        [Fact]
        public void G8_Helper_WritesAndReadsBackAttributesAndVectorText()
        {
            XmlDocument doc = new XmlDocument();
            XmlNode node = doc.AppendChild(doc.CreateElement("effect"));
            Helper.AddAttribute(doc, node, "pos", Helper.GetStringFromVector3(new Vector3(1.5f, -2, 3)));
            Helper.AddAttribute(doc, node, "color", Helper.GetStringFromVector4(new Vector4(0.25f, 0, 1, 2)));
            Helper.AddAttribute(doc, node, "count", "7");
            // Writing the same name twice leaves the later value, which is what the read of count
            // returns.
            Helper.AddAttribute(doc, node, "count", "8");
            Helper.AddAttribute(doc, node, "on", "true");

            Assert.Equal(new Vector3(1.5f, -2, 3), Helper.GetVector3Attribute(node, "pos"));
            Assert.Equal(new Vector4(0.25f, 0, 1, 2), Helper.GetVector4Attribute(node, "color"));
            Assert.Equal(8, Helper.GetIntAttribute(node, "count", 0));
            Assert.True(Helper.GetBoolAttribute(node, "on", false));
            Assert.Equal(0.5f, Helper.GetFloatAttribute(node, "scale", 0.5f));
            Assert.Equal(new Vector2(0.5f, 2), Helper.GetVector2FromString("(0.5,2)"));
            Assert.Equal("..\\c\\x.dds", Helper.GetRelativePath("C:\\a\\b", "C:\\a\\c\\x.dds"));
            Assert.Equal("C:\\a\\c\\x.dds", Helper.GetAbsolutePath("..\\c\\x.dds", "C:\\a\\b"));
        }

        /// <summary>Missing or empty gives the default; other text that is not an int throws.</summary>
        [Theory]
        [InlineData("", 5, null)]
        [InlineData("v=''", 5, null)]
        [InlineData("v='-12'", -12, null)]
        [InlineData("v='1.5'", 0, typeof(FormatException))]
        [InlineData("v='99999999999'", 0, typeof(OverflowException))]
        public void GetIntAttribute_DefaultsAndErrors(string attributes, int expected, Type error)
        {
            XmlNode node = Node(attributes);
            if (error != null)
            {
                // 1.5 is not an integer, and 99999999999 exceeds the Int32 maximum of 2147483647.
                Assert.Throws(error, () => Helper.GetIntAttribute(node, "v", 5));
            }
            else
            {
                Assert.Equal(expected, Helper.GetIntAttribute(node, "v", 5));
            }
        }

        [Theory]
        [InlineData("", false, "")]
        [InlineData("v=''", true, "")]
        [InlineData("v='x'", true, "x")]
        public void GetStringAttribute_TellsMissingFromEmpty(string attributes, bool found, string expected)
        {
            string value;
            // The out overload tells a missing attribute (false) from an empty one (true); the
            // one-argument overload returns "" for both.
            Assert.Equal(found, Helper.GetStringAttribute(Node(attributes), "v", out value));
            Assert.Equal(expected, value);
            Assert.Equal(expected, Helper.GetStringAttribute(Node(attributes), "v"));
        }

        /// <summary>Without a default, a missing attribute or a wrong count throws with the name; with one they give it.</summary>
        [Theory]
        [InlineData("", "doesn't contain attribute[v]")]
        [InlineData("v='(1,2,3)'", "failed to parse vector4 of attribute[v]")]
        [InlineData("v='(1,2,x,4)'", null)]
        public void GetVector4Attribute_Errors(string attributes, string message)
        {
            XmlNode node = Node(attributes);
            if (message != null)
            {
                Assert.Equal(message, Assert.Throws<Exception>(() => Helper.GetVector4Attribute(node, "v")).Message);
                Assert.Equal(new Vector4(1, 1, 1, 1), Helper.GetVector4Attribute(node, "v", new Vector4(1, 1, 1, 1)));
            }
            else
            {
                // A component that is not a number throws FormatException even with a default,
                // which covers only a missing attribute or a wrong count.
                Assert.Throws<FormatException>(() => Helper.GetVector4Attribute(node, "v", new Vector4(1, 1, 1, 1)));
            }
        }

        [Fact]
        public void MatrixAndArrayText_AreReadRowByRow_AndBadGroupsGiveDefaults()
        {
            XmlNode node = Node("m='(1,2,3,4,5,6,7,8,9,10,11,12,13,14,15,16)' a='(1,2,3,4),(5,6,7,8),(9,9)' b='(1,2,3,4,5,6,7,8,9,10,11,12,13,14,15,16),(1,2)'");
            Matrix m = Helper.GetMatrixAttribute(node, "m");
            // Sixteen values fill the matrix row by row, so the fourth row is 13 to 16 and M12 is
            // the second value.
            Assert.Equal(new Vector4(13, 14, 15, 16), new Vector4(m.M41, m.M42, m.M43, m.M44));
            Assert.Equal(2, m.M12);

            // Each bracketed group is one element. A group of the wrong size, such as (9,9) or
            // (1,2), gives Vector4.Zero or Matrix.Identity in its place.
            Assert.Equal(new[] { new Vector4(1, 2, 3, 4), new Vector4(5, 6, 7, 8), Vector4.Zero }, Helper.GetVector4ArrayAttribute(node, "a"));
            Matrix[] matrices = Helper.GetMatrixArrayAttribute(node, "b");
            Assert.Equal(new[] { m, Matrix.Identity }, matrices);
            Assert.Throws<Exception>(() => Helper.GetVector3FromString("(1,2)"));
        }

        /// <summary>Only whole folder names match, case aside; GetAbsolutePath undoes GetRelativePath.</summary>
        [Theory]
        [InlineData("C:\\a\\b\\", "C:\\a\\c\\x.dds", "..\\c\\x.dds")]
        [InlineData("C:\\a", "C:\\A\\c\\x.dds", "c\\x.dds")]
        [InlineData("C:\\ab", "C:\\abc\\x.dds", "..\\abc\\x.dds")]
        [InlineData("C:\\a\\b\\c", "C:\\x.dds", "..\\..\\..\\x.dds")]
        public void RelativeAndAbsolutePaths_AreAPair(string folder, string file, string relative)
        {
            Assert.Equal(relative, Helper.GetRelativePath(folder, file));
            // Compared ignoring case because the rebuilt path keeps the folder's casing. A folder
            // written with a lowercase a plus c\x.dds rebuilds the file that was written with an
            // uppercase A.
            Assert.Equal(file, Helper.GetAbsolutePath(relative, folder), true);
        }

        [Fact]
        public void Paths_WithoutASharedFolderOrBase_AreLeft()
        {
            // A file on another drive shares no folder and comes back unchanged. An absolute path
            // is not rebased, and an empty base gives an empty result.
            Assert.Equal("D:\\x.dds", Helper.GetRelativePath("C:\\a", "D:\\x.dds"));
            Assert.Equal("D:\\x.dds", Helper.GetAbsolutePath("D:\\x.dds", "C:\\a"));
            Assert.Equal("", Helper.GetAbsolutePath("x.dds", ""));
        }

        [Fact]
        public void G9_ServiceContainer_FindsServicesByTheirRegisteredType()
        {
            ServiceContainer services = new ServiceContainer();
            IFormatProvider culture = System.Globalization.CultureInfo.InvariantCulture;
            // Registered under IFormatProvider, the declared type of culture. A lookup by its
            // runtime type CultureInfo finds nothing, and adding it a second time throws.
            services.AddService(culture);

            Assert.Same(culture, services.GetService(typeof(IFormatProvider)));
            Assert.Null(services.GetService(typeof(System.Globalization.CultureInfo)));
            Assert.Throws<ArgumentException>(() => services.AddService(culture));
        }
    }
}
