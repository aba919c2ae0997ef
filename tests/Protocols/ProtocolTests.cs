/*
 * Tests for protocol-level helpers. They cover the camera director's per-mode angle, aim distance
 * and field of view; a bit set and a 2D plane; global path settings and their change event; and
 * XML reading of camera groups through FileSystem. Each test builds what it needs. The settings
 * test changes static values and restores them in a finally block, because other code reads them.
 */
using System;
using System.IO;
using com.talrerex.HurricaneXOL.Engine;
using com.talrerex.HurricaneXOL.Protocols;
using Engine.Base;
using Microsoft.Xna.Framework;
using Xunit;
using Mode = com.talrerex.HurricaneXOL.Protocols.CameraDirector.Mode;

namespace Tests.Protocols
{
    public class ProtocolTests
    {
        [Theory]
        [InlineData(Mode.Classic, 0f, 8f, 0f, 1.570796f, 0.942478f, 10f, 1.047093f)]
        [InlineData(Mode.Classic, 35f, -20f, 0f, 4.712389f, 0.157080f, 1.25f, 1.130973f)]
        [InlineData(Mode.Advanced, 0f, 8f, 0f, 1.570796f, 0.565487f, 10f, 1.047093f)]
        [InlineData(Mode.Advanced, 37f, -8f, 0f, -0.628319f, 0.235619f, 6.05f, 1.130973f)]
        [InlineData(Mode.Circle, 0f, 12f, 0f, -1.570796f, 0.164934f, 26f, 0.254469f)]
        [InlineData(Mode.Circle, 0f, -6f, 0f, 1.570796f, 0.280392f, 39f, 0.268606f)]
        [InlineData(Mode.CircleLookUp, 0f, 12f, 1f, -1.570796f, -0.035066f, 24f, 0.296881f)]
        [InlineData(Mode.CircleLookDown, 0f, 12f, 10f, -1.570796f, 0.785398f, 20f, 0.339292f)]
        [InlineData(Mode.CircleWideScreen, 0f, 12f, 0f, -1.570796f, 0.070686f, 20.5f, 0.424115f)]
        public void P4_CameraDirector_GetCameraAngleForEachMode(Mode mode, float x, float y, float z,
            float angleX, float angleY, float dist, float fov)
        {
            Vector3 angles;
            float aimDist, fieldOfView;
            // Maps a focus position to yaw and pitch in X and Y, an aim distance and a field of
            // view. Each mode has its own mapping.
            CameraDirector.GetCameraAngle(mode, new Vector3(x, y, z), out angles, out aimDist, out fieldOfView);
            // All values are compared to four decimal places. In the Circle rows, the sign of y
            // flips angles.X: y = 12 and y = -6 give opposite values.
            Assert.Equal(angleX, angles.X, 4);
            Assert.Equal(angleY, angles.Y, 4);
            // Roll is always zero in every row.
            Assert.Equal(0f, angles.Z);
            Assert.Equal(dist, aimDist, 4);
            Assert.Equal(fov, fieldOfView, 4);
        }

        [Fact]
        public void CameraDirector_RejectsAnUnknownMode()
        {
            Vector3 angles;
            float aimDist, fov;
            // An undefined mode throws a plain Exception rather than an argument exception, and
            // Assert.Throws needs the exact type.
            Exception ex = Assert.Throws<Exception>(() => CameraDirector.GetCameraAngle((Mode)99, Vector3.Zero, out angles, out aimDist, out fov));
            Assert.Equal("unsupported mode!", ex.Message);
        }

        [Fact]
        public void P5_FastSetPlane2DSettingsConstantsAndResultNode()
        {
            // The set was created with a size of 1, yet it still holds index 130.
            FastSet set = new FastSet(1);
            set[130] = true;
            set[3] = true;
            FastSet copy = new FastSet(1);
            copy.CopyFrom(set);
            // Clearing the source leaves the copy intact, so CopyFrom copies the bits.
            set.Clear();
            Assert.False(set[130] || set[3]);
            Assert.True(copy[130] && copy[3]);
            // Reading an index that was never set, even 1000, returns false rather than throwing.
            Assert.False(copy[129] || copy[1000]);

            Plane2D plane = Plane2D.BuildFrom(new Vector2(0f, 2f), new Vector2(4f, 2f));
            // The plane is the line y = 2, and points above it are positive: (7,5) lies 3 above
            // and (1,0) lies 2 below.
            Assert.Equal(3f, plane.SignedDistance(new Vector2(7f, 5f)), 4);
            Assert.Equal(-2f, plane.SignedDistance(1f, 0f), 4);
            // Reflecting (1,-1) flips only its component along the normal, which gives (1,1).
            Vector2 reflected = plane.Reflect(new Vector2(1f, -1f));
            Assert.Equal(1f, reflected.X, 4);
            Assert.Equal(1f, reflected.Y, 4);

            int changes = 0;
            // The handler counts calls, and its return value is always true.
            Engine.Func0<bool> handler = () => ++changes > 0;
            GlobalSettings.OnSettingChange += handler;
            try
            {
                // Given a file path, BasePath keeps only its folder with a trailing slash, and
                // UIBasePath appends "uidata/" to it.
                GlobalSettings.BasePath = "Data/Content/settings.xml";
                Assert.Equal("Data/Content/", GlobalSettings.BasePath);
                Assert.Equal("Data/Content/uidata/", GlobalSettings.UIBasePath);
                // Setting the path raises OnSettingChange once.
                Assert.Equal(1, changes);
            }
            finally
            {
                // Restores the default before the handler is removed, so later tests see
                // "Content/".
                GlobalSettings.BasePath = "Content/";
                GlobalSettings.OnSettingChange -= handler;
            }
            Assert.Equal("Content/uidata/", GlobalSettings.UIBasePath);

            // The constant equals the string hash of "target".
            Assert.Equal(Utility.GetStringHash("target"), GameConstant.EffectID_Target);
            Assert.NotEqual(GameConstant.MotionID_Left, GameConstant.MotionID_Right);

            ResultNode node = new ResultNode { TraceNode = new ResultNode() };
            // Release clears the trace link.
            node.Release();
            Assert.Null(node.TraceNode);
        }

        private static T ReadXml<T>(string xml) where T : class
        {
            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllText(file, xml);
                // The temp file is deleted in the finally block even when deserialization throws.
                return FileSystem.Instance.Deserialize<T>(file);
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// One serialized camera, reused in both groups. Its element names Position, Target and Fov
        /// show up on the object as CamPosition, TargetPos and FovY.
        /// </summary>
        private const string Camera =
            "<PlatformCamera><Origin><X>1</X><Y>2</Y><Z>3</Z><W>4</W></Origin>" +
            "<Position><X>0</X><Y>3</Y><Z>9</Z></Position><Target><X>0</X><Y>1</Y><Z>0</Z></Target>" +
            "<Fov>0.8</Fov><Row>1</Row><Col>2</Col><Index>5</Index></PlatformCamera>";

        [Fact]
        public void P6_CameraGroups_ReadFromXml()
        {
            PlatformCameraGroup group = ReadXml<PlatformCameraGroup>(
                "<PlatformCameraGroup><PlatformName>Arena</PlatformName><SolutionIndex>1</SolutionIndex>" +
                "<Row>1</Row><Col>2</Col><Name>Left</Name><Cornor><X>10</X><Y>5</Y><Z>-10</Z><W>-5</W></Cornor>" +
                "<Cameras>" + Camera + Camera + "</Cameras></PlatformCameraGroup>");
            // The group holds two cameras, and its name is Left.
            Assert.Equal("Left:2", group.ToString());
            Assert.Equal("Arena", group.PlatformName);
            Assert.Equal(new Vector4(10f, 5f, -10f, -5f), group.Cornor);
            PlatformCamera camera = group.Cameras[1];
            Assert.Equal(new Vector3(0f, 3f, 9f), camera.CamPosition);
            Assert.Equal(new Vector3(0f, 1f, 0f), camera.TargetPos);
            Assert.Equal(0.8f, camera.FovY);
            Assert.Equal(new Vector4(1f, 2f, 3f, 4f), camera.Origin);
            camera.PlatformName = "Arena";
            // The text is built from the platform name, Index 5 and Row 1 / Col 2 of the XML:
            // "Arena:5:(1,2)".
            Assert.Equal("Arena:5:(1,2)", camera.ToString());

            FreeModeCameraGroup free = ReadXml<FreeModeCameraGroup>(
                "<FreeModeCameraGroup><Name>Free</Name><Cameras>" + Camera + "</Cameras><Regions>" +
                "<FreeCameraRegion><IsTriangle>true</IsTriangle><Cornor00>0</Cornor00><Cornor01>1</Cornor01>" +
                "<Cornor10>2</Cornor10><Cornor11>3</Cornor11></FreeCameraRegion></Regions></FreeModeCameraGroup>");
            // The free group prints its name and a camera count of 1. An empty group prints an
            // empty name and 0.
            Assert.Equal("Free:1", free.ToString());
            // The XML element IsTriangle sets the IsATriangle property.
            Assert.True(free.Regions[0].IsATriangle);
            Assert.Equal(3, free.Regions[0].Cornor11);
            Assert.Equal(":0", new FreeModeCameraGroup().ToString());
        }

        [Fact]
        public void P7_ProtocolCore_InitializeTerminateAndCreateGame()
        {
            Assert.True(ProtocolCore.Initialize());
            // The base ProtocolCore creates no game and returns null.
            Assert.Null(new ProtocolCore().CreateGame());
            Assert.True(ProtocolCore.Terminate());
        }
    }
}
