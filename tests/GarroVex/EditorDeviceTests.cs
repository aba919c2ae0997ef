/*
 * Starts the real EditorDevice on a form's panel and inspects the engine, camera, helpers and
 * effects it sets up. xUnit builds a new instance for each test, so the constructor and Dispose
 * wrap every test. The content files are written, and the current directory is switched to them,
 * before any device exists; both steps are undone afterwards. Run drives a device for a fixed
 * number of frames through updatefunc and returns it after its loop ends, and most tests then call
 * the device directly.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EditorCommon.Graphics;
using Engine;
using Engine.Base;
using Engine.Scene;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Tests.Editor
{
    /// <summary>
    /// Runs the editor device in a 200x100 panel from a temporary folder holding Content/ with two
    /// effects and two scenes; updatefunc ends each run.
    /// </summary>
    public class EditorDeviceTests : IDisposable
    {
        /// <summary>
        /// Read at construction, before the constructor changes the current directory, so Dispose
        /// can restore it.
        /// </summary>
        private readonly string _oldDirectory = Environment.CurrentDirectory;
        /// <summary>
        /// A random name under the temp path gives each test instance its own content and log
        /// folder.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly Form _form = new Form();
        private readonly Panel _panel = new Panel();

        public EditorDeviceTests()
        {
            // Paths are combined onto _folder. fire.sfx names a particle system texture, and
            // smoke.sfx is an empty root used to replace effects. near.sce carries clipData and
            // plain.sce has none, giving ReloadScene its two clip-plane cases.
            Directory.CreateDirectory(Path.Combine(_folder, "Content/data/sfx"));
            Directory.CreateDirectory(Path.Combine(_folder, "Content/data/levels"));
            File.WriteAllText(Path.Combine(_folder, "Content/data/sfx/fire.sfx"), "<root><particlesystem texture=\"fire\"/></root>");
            File.WriteAllText(Path.Combine(_folder, "Content/data/sfx/smoke.sfx"), "<root/>");
            File.WriteAllText(Path.Combine(_folder, "Content/data/levels/near.sce"), "<scene clipData=\"(0.5,500,0,0)\"/>");
            File.WriteAllText(Path.Combine(_folder, "Content/data/levels/plain.sce"), "<scene/>");
            // Switched only after the files exist. The device finds Content, and writes its Log
            // folder, relative to this directory.
            Environment.CurrentDirectory = _folder;

            _form.ClientSize = new System.Drawing.Size(200, 100);
            _panel.Dock = DockStyle.Fill;
            _form.Controls.Add(_panel);
            // Shown so the panel's window exists before a device attaches to it.
            _form.Show();
        }

        public void Dispose()
        {
            // The form, the log and the current directory are released first, so nothing under the
            // folder is still open or current when it is deleted recursively.
            _form.Dispose();
            Log.Instance.Close();
            Environment.CurrentDirectory = _oldDirectory;
            Directory.Delete(_folder, true);
        }

        private EditorDevice Run(int frames, Action<EditorDevice, int> frame, EditorDevice.VoidFunc onInitialized = null)
        {
            // The name Test becomes the prefix of the log file that G2 looks for.
            EditorDevice device = new EditorDevice(_panel, "Test");
            if (onInitialized != null)
            {
                // Subscribed before Run starts the device, so the handler is already in place.
                device.OnInitialized += onInitialized;
            }
            int count = 0;
            // Called once per frame with a zero-based index, and after the frames-th call it asks
            // the device to exit. For example, frames 3 gives calls 0, 1 and 2.
            device.updatefunc = delegate
            {
                frame(device, count);
                if (++count == frames)
                {
                    device.Exit();
                }
            };
            // Blocks until Exit ends the loop. The device is returned so tests can keep using it
            // afterwards.
            device.Run();
            return device;
        }

        [Fact]
        public void G1_Start_ShowsTheViewportWindowAndReturnsWhenItIsClosed()
        {
            Form window = null;
            Control viewport = null;
            bool visible = false;
            // A Windows Forms timer ticks through the message loop, so it fires only once the
            // entry point's window loop runs, and it stops itself so it acts once.
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                timer.Stop();
                window = Application.OpenForms.Cast<Form>().First(f => f.Text == "GarroVex");
                visible = window.Visible;
                viewport = window.Controls[0];
                window.Close();
            };
            timer.Start();

            // Runs the editor's entry point on this thread; it returns only after the timer closes
            // the window.
            typeof(global::GarroVex.Helper).Assembly.EntryPoint.Invoke(null, null);

            Assert.True(visible);
            Assert.Equal(DockStyle.Fill, Assert.IsType<Panel>(viewport).Dock);
            Assert.True(window.IsDisposed);
        }

        [Fact]
        public void G2_EditorDevice_StartsTheEngineAndRunsFrames()
        {
            bool initialized = false;
            float[] activeTime = new float[3];
            SFXActor effect = null;
            // Frame 0 creates the effect and pauses actors before recording, and frame 1 records
            // before resuming. So frame 1 shows the paused time 0, and frame 2 shows a time that
            // has moved on.
            EditorDevice device = Run(3, (d, frame) =>
            {
                if (frame == 0)
                {
                    effect = (SFXActor)d.CreateEffect("fire");
                    d.PauseActors = true;
                }
                activeTime[frame] = ((SFXSystemInstance)effect.Instance).Time;
                if (frame == 1)
                {
                    d.PauseActors = false;
                }
            }, () => initialized = true);

            // Closed before its file is read back.
            Log.Instance.Close();
            Assert.Contains("EditorGrid.sce not found", File.ReadAllText(Assert.Single(Directory.GetFiles("Log", "Test_*.log"))));
            Assert.Equal(1280, Xbox360SceneRenderer.InternalRenderWidth);
            Assert.Equal(new Vector4(0.5f, 0.5f, 0.5f, 0.5f), device._engine.Renderer.BackgroundColor);
            // Despite the missing EditorGrid.sce, the scene holds exactly one primitive: a
            // StaticMesh on sort layer -1.
            Renderable grid = Assert.IsType<Renderable>(device._engine.Scene.VisibilitySystem.Primitives.Single());
            Assert.Equal("StaticMesh", grid.Type);
            Assert.Equal(-1, grid.SortLayer);
            Assert.Equal(_panel.Handle, device._engine.Device.PresentationParameters.DeviceWindowHandle);
            // The device's own window stays hidden; presentation goes to the panel handle checked
            // above.
            Assert.False(Control.FromHandle(device.Window.Handle).Visible);
            Assert.Equal(0f, activeTime[1]);
            Assert.True(activeTime[2] > 0f);
            Assert.True(initialized);
        }

        [Fact]
        public void Effects_AreAttachedAtTheirPositions_RefreshedFromAnotherFile_AndCleared()
        {
            // Run(1) only starts the engine; the effect calls below happen after its loop has
            // ended.
            EditorDevice device = Run(1, (d, frame) => { });
            BaseActor root = device._engine.Scene.RootActor;

            SFXActor first = (SFXActor)device.CreateEffect("fire", new Vector3(1, 2, 3));
            SFXActor second = (SFXActor)device.CreateEffect("fire");
            // An unknown effect name gives null and attaches nothing, as the child list shows.
            Assert.Null(device.CreateEffect("missing"));
            Assert.Equal(new BaseActor[] { first, second }, root.Children);
            Assert.True(first.IsEnabled() && first.Instance.IsActive);
            Assert.Equal(new Vector3(1, 2, 3), first.GetLocalTransform().Translation);
            // An effect created without a position lands at (5.55, -2, 0.1).
            Assert.Equal(new Vector3(5.55f, -2f, 0.1f), second.GetLocalTransform().Translation);

            // The old actors are deactivated and detached. New actors take their places in the
            // same order and at the same positions, each loaded from smoke.sfx, whose empty root
            // reads back as "<root />".
            device.RefreshEffects(Path.Combine(_folder, "Content/data/sfx/smoke.sfx"));
            Assert.False(first.Instance.IsActive);
            Assert.Null(first.Parent);
            Assert.Equal(new[] { new Vector3(1, 2, 3), new Vector3(5.55f, -2f, 0.1f) },
                root.Children.Select(a => a.GetLocalTransform().Translation));
            Assert.All(root.Children, a => Assert.Equal("<root />", ((SFXSystemInstance)((SFXActor)a).Instance).Document.OuterXml));

            // Copied first because ClearEffects empties root.Children.
            BaseActor[] refreshed = root.Children.ToArray();
            device.ClearEffects();
            Assert.Empty(root.Children);
            Assert.All(refreshed, a => Assert.False(((SFXActor)a).Instance.IsActive));
        }

        [Fact]
        public void ReloadScene_SetsTheClipPlanesFromTheScene_AndAddsTheGridToTheNewScene()
        {
            EditorDevice device = Run(1, (d, frame) => { });
            IPrimitiveHandle box = device.AddAABBHelper(Vector3.Zero, new Vector3(1, 1, 1));
            AABBRenderable aabb = Assert.IsType<AABBRenderable>(box.Renderable);
            Assert.Equal(new Vector3(1, 1, 1), aabb.AABB.max);
            // Removing the helper takes its renderable out of the visibility system.
            device.RemoveAABBHelper(box);
            Assert.DoesNotContain(aabb, device._engine.Scene.VisibilitySystem.Primitives);
            device.AddAABBHelper(Vector3.Zero, new Vector3(1, 1, 1));

            // The helper added before the reload does not survive into the new scene, so only the
            // grid primitive remains.
            device.ReloadScene("plain.sce");
            // plain.sce has no clipData, so the near plane is 0.1. In near.sce, the first two
            // clipData values become near 0.5 and far 500.
            Assert.Equal(0.1f, device._camera.NearPlane);
            device.ReloadScene("near.sce");
            Assert.Equal(0.5f, device._camera.NearPlane);
            Assert.Equal(500f, device._camera.FarPlane);
            Assert.IsType<Renderable>(device._engine.Scene.VisibilitySystem.Primitives.Single());
        }

        [Fact]
        public void SwtichFillMode_CyclesSolidWireFramePoint()
        {
            EditorDevice device = Run(1, (d, frame) => { });
            FillMode[] modes = new FillMode[4];
            for (int i = 0; i < modes.Length; i++)
            {
                // The mode advances before each read, so four calls show a cycle of three modes
                // that returns to Solid.
                device.SwtichFillMode();
                modes[i] = device._engine.Device.RenderState.FillMode;
            }
            Assert.Equal(new[] { FillMode.Solid, FillMode.WireFrame, FillMode.Point, FillMode.Solid }, modes);
        }

        /// <summary>
        /// The camera at height 10 looks straight down with a 90 degree field of view and aspect 2,
        /// so the 200x100 viewport covers x -20..20 and y -10..10 at height 0 and half that at 5.
        /// </summary>
        [Theory]
        [InlineData(100, 50, 0, 0, 0)]
        [InlineData(200, 50, 0, 20, 0)]
        [InlineData(100, 0, 0, 0, 10)]
        [InlineData(0, 100, 5, -10, -5)]
        public void GetSpacePosition_FindsThePointUnderThePixelAtAHeight(float x, float y, float height, float worldX, float worldY)
        {
            EditorDevice device = Run(1, (d, frame) => { });
            device._camera.SetPosition(new Vector3(0, 0, 10));
            device._camera.SetDirection(-Vector3.UnitZ, Vector3.UnitY);
            device._camera.SetProjection(1, 100, MathHelper.PiOver2, 2);

            // Pixel y grows downward. The top middle (100, 0) maps to world y 10, and the
            // bottom-left corner at height 5 maps to half the ground extents, -10 and -5.
            Vector2 pixel = new Vector2(x, y);
            Vector3 point;
            Assert.True(device.GetSpacePosition(ref pixel, height, out point));
            Assert.Equal(worldX, point.X, 3);
            Assert.Equal(worldY, point.Y, 3);
            Assert.Equal(height, point.Z, 3);

            // Height 20 lies above the camera at 10, and the ray through the pixel goes down, so
            // it never reaches that plane and the call returns false.
            Assert.False(device.GetSpacePosition(ref pixel, 20, out point));
        }

        [Theory]
        [InlineData(0, 5, true, 0)]
        [InlineData(-5, 0, true, 1)]
        [InlineData(-1, 3, true, 0.25f)]
        [InlineData(1, 3, false, 0)]
        public void Plane3DIntersectLine_MeetsThePlaneZ0(float startZ, float endZ, bool meets, float along)
        {
            // The segment runs from (0, 0, startZ) to (4, 0, endZ) and meets z 0 at t = startZ /
            // (startZ - endZ); for example, -1 and 3 give t 0.25 and the point (1, 0, 0). An
            // endpoint on the plane counts, giving t 0 or 1. Both ends above it give false and
            // leave result at zero.
            Plane plane = new Plane(Vector3.UnitZ, 0);
            Vector3 start = new Vector3(0, 0, startZ);
            Vector3 end = new Vector3(4, 0, endZ);
            Vector3 result = Vector3.Zero;
            Assert.Equal(meets, EditorDevice.Plane3DIntersectLine(ref result, ref plane, ref start, ref end));
            Assert.Equal(meets ? start + (end - start) * along : Vector3.Zero, result);
        }
    }
}
