/*
 * Hosts an XNA game loop whose output is redirected into a WinForms control, and drives an editor
 * scene with a camera, helper geometry and particle effects. The constructor sets up logging,
 * settings, the device manager, audio and resources. Initialize then builds the engine, loads the
 * grid scene and attaches audio and helpers. Each frame, Update advances the callback, the engine
 * and the camera brush, and Draw snapshots the camera and renders. _engine exists only after
 * Initialize, so Update, Draw and every scene or effect method rely on it having run. Effects made
 * by CreateEffect are kept in a list so they can be cleared or rebuilt together.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using System.Windows.Forms;
using Engine;
using Engine.Device;
using Engine.Scene;
using Engine.Base;
using System.IO;

namespace EditorCommon.Graphics
{
    public class EditorDevice : Game
    {
        public delegate void VoidFunc();

        public delegate void OnUpdate(float time);

        /// <summary>
        /// Called at the start of every Update with the elapsed seconds; it runs even while
        /// PauseActors is set, and null means no callback.
        /// </summary>
        public OnUpdate updatefunc;

        public Settings _settings;

        ///// <summary>
        ///// 设备管理者
        ///// </summary>
        public DeviceManager _deviceMgr;

        ///// <summary>
        ///// 资源管理易
        ///// </summary>
        public ResourceManager _resMgr;

        ///// <summary>
        ///// 音效引擎
        ///// </summary>
        public AudioEngine _audioEngine;

        /// <summary>
        /// Null until Initialize creates it.
        /// </summary>
        public EngineX _engine;

        private Control _form;

        public GraphicsDeviceManager _graphics;

        public AudioListener _audioListener = new AudioListener();

        public AudioEmitter _audioEmitter = new AudioEmitter();

        ///// <summary>
        ///// 3D摄像机
        ///// </summary>
        public Camera3D _camera = new Camera3D();

        ///// <summary>
        ///// 资源路径
        ///// </summary>
        private string _contentRoot = "Content/";

        /// <summary>
        /// Index cycled through 0..2 by SwtichFillMode and mapped in SetFillMode to point, solid
        /// and wireframe.
        /// </summary>
        public int _fillMode = 0;

        private event VoidFunc _onInitialized;

        public bool Zoomable
        {
            get
            {
                return this._zoomable;
            }
            set
            {
                this._zoomable = value;
            }
        }

        /// <summary>
        /// Both accessors lock on this instance so handlers can be added or removed from another
        /// thread; the event is raised once, near the end of Initialize.
        /// </summary>
        public event VoidFunc OnInitialized
        {
            add
            {
                lock (this)
                {
                    this._onInitialized += value;
                }
            }
            remove
            {
                lock (this)
                {
                    this._onInitialized -= value;
                }
            }
        }

        private IRenderable _currentActor;

        private bool _zoomable;

        public bool PauseActors
        {
            get
            {
                return this._pauseActors;
            }
            set
            {
                this._pauseActors = value;
            }
        }

        /// <summary>
        /// Every effect made by CreateEffect, so ClearEffects and RefreshEffects can reach them
        /// all.
        /// </summary>
        private List<SFXActor> actors = new List<SFXActor>();

        private bool _pauseActors;

        private SceneCameraBrush _cameraBrush;

        public EditorDevice(Control winform)
            : this(winform, "Editor")
        {
        }

        public EditorDevice(Control winform, string logFile)
        {
            // The control whose handle OnPreparingDeviceSettings hands to the device, so it must
            // already have a handle when the device is created.
            _form = winform;

            _graphics = new GraphicsDeviceManager(this);

            Zoomable = true;

            // Subscribed before the device exists, so the handler can redirect presentation to the
            // host control when the device is created.
            _graphics.PreparingDeviceSettings += new EventHandler<PreparingDeviceSettingsEventArgs>(OnPreparingDeviceSettings);

            //初始化日志
            if (!Directory.Exists("Log"))
            {
                Directory.CreateDirectory("Log");
            }

            // Builds "Log/<logFile>_<machine>_<time>.log", with ':', '\' and '/' in the time text
            // replaced by '_' so the name is a valid file name.
            string logName = string.Format("Log/{2}_{1}_{0}.log", DateTime.Now.ToString().Replace(":", "_").Replace("\\", "_").Replace("/", "_"),
                            System.Environment.MachineName, logFile);

            Log.Instance.LogFile = logName;
            Log.Instance.CurrentLevel = Log.Level.Debug;
            Log.Instance.Info("Editor Init Start");

            //从本地读取配置文件

            string filename = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\HurricaneX2\Config.XNA.xml";

            _settings = Settings.Load(filename);

            // The saved back buffer size is copied into the internal render size first, because
            // the next lines overwrite it with a fixed 1280x720 for the editor back buffer.
            Xbox360SceneRenderer.InternalRenderWidth = _settings.BackBufferWidth;

            Xbox360SceneRenderer.InternalRenderHeight = _settings.BackBufferHeight;

            _settings.BackBufferWidth = 1280;

            _settings.BackBufferHeight = 720;

            // Settings are adjusted before DeviceManager is built from them.
            _settings.SSAO = false;

            _deviceMgr = new DeviceManager(_graphics, _settings);

            //加载资源
            DirectoryInfo dirInfo = new DirectoryInfo(_contentRoot);
            // The path is resolved against the working directory, because the content root is
            // relative.
            _audioEngine = new AudioEngine(dirInfo.FullName + "sounddata/HurricaneX.xgs");

            // The resource manager needs both the device manager and the audio engine, so it is
            // created after them.
            _resMgr = new ResourceManager(_deviceMgr, _audioEngine);
            _resMgr.InitSoundResource();

            _camera.SetPosition(new Vector3(0, 3, 3));
            _camera.SetDirection(new Vector3(0, 0, 1), new Vector3(0, 1, 0));

            _cameraBrush = new SceneCameraBrush();
            // The brush is bound to this camera instance, so its updates move the same object that
            // Draw reads.
            _cameraBrush.OnInit(_camera);
        }

        private void OnPreparingDeviceSettings(object sender, PreparingDeviceSettingsEventArgs e)
        {
            e.GraphicsDeviceInformation.PresentationParameters.DeviceWindowHandle = _form.Handle;
            e.GraphicsDeviceInformation.PresentationParameters.MultiSampleQuality = 0;
            // 8-sample multisampling at quality level 0.
            e.GraphicsDeviceInformation.PresentationParameters.MultiSampleType = MultiSampleType.EightSamples;
        }

        protected override void Draw(GameTime gameTime)
        {
            // The game's own window is hidden each frame, because output goes to the host control
            // instead.
            Control ctrl = Control.FromHandle(Window.Handle);
            ctrl.Visible = false;
            // The camera state is captured fresh each frame, so camera changes made in Update
            // appear in the same frame.
            EngineX.CameraState cameraState = new EngineX.CameraState()
            {
                eye = _camera.Position,
                dir = _camera.Direction,
                up = _camera.Up,

                proj = _camera.GetProjMatrix(),
                fovy = _camera.FieldOfView,
                aspect = _camera.AspectRatio
            };
            _engine.RenderScene(cameraState);
            base.Draw(gameTime);
        }

        public void SwtichFillMode()
        {
            _fillMode++;
            // Wraps the index, so 2 becomes 3 and then 0.
            _fillMode %= 3;
            SetFillMode(_fillMode);
        }

        public void SetFillMode(int fillMode)
        {
            if (_deviceMgr == null)
            {
                return;
            }

            // Values outside 0..2 match no case and leave the fill mode unchanged.
            switch (fillMode)
            {
                case (0):
                    _deviceMgr.GraphicsDevice.RenderState.FillMode = FillMode.Point;
                    break;
                case (1):
                    _deviceMgr.GraphicsDevice.RenderState.FillMode = FillMode.Solid;
                    break;
                case (2):
                    _deviceMgr.GraphicsDevice.RenderState.FillMode = FillMode.WireFrame;
                    break;
            }
        }

        protected override void Update(GameTime gameTime)
        {
            // Only the milliseconds part of the elapsed time is taken and turned into seconds; for
            // example, 16 ms gives 0.016.
            float elapsedTime = gameTime.ElapsedGameTime.Milliseconds / 1000.0f;

            if (updatefunc != null)
            {
                updatefunc(elapsedTime);
            }

            // Pausing stops only the engine update; the callback and the camera brush keep
            // running.
            if (!PauseActors)
            {
                _engine.Update(elapsedTime);
            }

            if (Zoomable)
            {
                _cameraBrush.Update(elapsedTime);
            }
            base.Update(gameTime);
        }

        protected override void Initialize()
        {
            //初始化引擎
            EngineX.InitParams param = new EngineX.InitParams();
            param.renderableRoot = "data/Renderables/";
            param.resMgr = _resMgr;
            // The shadow map size and disabled MSAA are engine parameters, separate from the
            // device multisampling set in OnPreparingDeviceSettings.
            param.shadowMapSize = 1024;
            param.msaa = false;
            _engine = new EngineX(_deviceMgr, param, true);


            //加载关卡场景
            string message;
            // A failed load is only logged, and initialization carries on.
            if (!_engine.LoadSceneFromFile("data/levels/Editor/EditorGrid.sce", out message))
            {
                Log.Instance.Error("Load Scene Error {0}", message);
            }

            _engine.SetGlobalFog(false, Vector4.Zero, 0.0f, 0.0f);

            // A mid-grey background at half alpha.
            _engine.Renderer.SetBackgroundColor(new Vector4(0.5f, 0.5f, 0.5f, 0.5f));

            _engine.AudioEngine = _audioEngine;
            _engine.AudioListener = _audioListener;
            _engine.AudioEmitter = _audioEmitter;

            //形象帮助
            AddGridHelper();
            AddAxisHelper();

            // Subscribers run once the scene, audio and grid helper are in place, but before the
            // camera is repositioned and InitRes runs.
            if (_onInitialized != null)
            {
                _onInitialized();
            }

            {
                Control ctrl = Control.FromHandle(Window.Handle);
                ctrl.Visible = false;
            }

            //　create camera
            {
                // The direction is the negated position, so the camera looks back at the origin;
                // the up vector is mostly +Z, matching the Z-up plane used in GetSpacePosition.
                _camera.SetPosition(new Vector3(3.5f, 0, 2f));

                _camera.SetDirection(new Vector3(-3.5f, -0, -2f), new Vector3(-0.3f, 0, 1));

            }

            // Resource initialization comes last, after every scene change above.
            _engine.InitRes();

            base.Initialize();
        }

        #region Helper 控制

        public void AddGridHelper()
        {
            string id = "data/renderables/StaticMesh/Common/grid_10x10";
            // _currentActor is overwritten on each call, so it holds only the latest grid.
            _currentActor = RenderableFactory.Instance.Create("StaticMesh", id, _resMgr, false);
            if (_currentActor == null)
            {
                Log.Instance.Error("Load Actor Error {0}", id);
                return;
            }
            // A sort layer of -1 gives the grid a distinct, negative layer value.
            _currentActor.SortLayer = -1;
            _engine.Scene.VisibilitySystem.AddPrimitive(_currentActor);
        }

        public void AddAxisHelper()
        {
        }

        #endregion

        #region 场景操作

        public void ReloadScene(string p)
        {
            string message;
            // The name is taken relative to data/levels/.
            bool res = _engine.LoadSceneFromFile(string.Format("data/levels/{0}", p), out message);
            if (!res)
            {
                MessageBox.Show("Load level failed!!", p, MessageBoxButtons.OK);
            }
            else
            {
                EngineX.SceneState state = _engine.GetCurrentSceneState();
                // A zero clipData means the scene sets no projection, and the camera keeps its
                // current one; otherwise X and Y become the first two projection arguments, while
                // field of view and aspect stay the same.
                if (state.clipData != Vector4.Zero)
                {
                    _camera.SetProjection(state.clipData.X, state.clipData.Y, _camera.FieldOfView, _camera.AspectRatio);
                }
            }

            // Helpers are added again whether the load succeeded or not.
            AddGridHelper();
            AddAxisHelper();
        }

        #endregion

        #region Effect 操作

        public object CreateEffect(string name)
        {
            return CreateEffect(name, new Vector3(5.55f, -2f, 0.1f));
        }

        /// <summary>
        /// The screen point is unprojected at depth 0 and at depth 1, which gives the world-space
        /// ray ends on the near and far planes. That segment is then intersected with the plane z =
        /// height, since the normal is UnitZ and D is -height. The result is false when the segment
        /// never reaches that height.
        /// </summary>
        public bool GetSpacePosition(ref Vector2 pos, float height, out Vector3 coordinate)
        {
            Vector3 near = new Vector3(pos, 0);
            Vector3 far = new Vector3(pos, 1);

            Vector3 nearPoint = _engine.Device.Viewport.Unproject(near, _camera.GetProjMatrix(), _camera.GetViewMatrix(), Matrix.Identity);
            Vector3 farPoint = _engine.Device.Viewport.Unproject(far, _camera.GetProjMatrix(), _camera.GetViewMatrix(), Matrix.Identity);

            Plane plane = new Plane(Vector3.UnitZ, -height);
            coordinate = Vector3.Zero;
            return Plane3DIntersectLine(ref coordinate, ref plane, ref nearPoint, ref farPoint);
        }

        /// <summary>
        /// If an end lies on the plane, it is returned as is. Distances of the same sign mean the
        /// segment does not cross the plane. Otherwise, with distances 2 and -6, fraction = 6/8 =
        /// 0.75, so result = 0.75*start + 0.25*end, whose distance is 1.5 - 1.5 = 0.
        /// </summary>
        public static bool Plane3DIntersectLine(ref Vector3 result, ref Plane plane, ref Vector3 start, ref Vector3 end)
        {
            float oneDistance = PlaneSignedDistance(ref plane, ref start);
            if (oneDistance == 0.0f)
            {
                result = start;
                return true;
            }

            float twoDistance = PlaneSignedDistance(ref plane, ref end);
            if (twoDistance == 0.0f)
            {
                result = end;
                return true;
            }

            if ((oneDistance * twoDistance) > 0.0f)
            {
                return false;
            }

            float fraction = -twoDistance / (oneDistance - twoDistance);
            result = (start * fraction) + (end * (1.0f - fraction));
            return true;
        }

        /// <summary>
        /// Returns dot(normal, point) + D; for the plane built in GetSpacePosition this is z -
        /// height, so a point at z = 5 with height 2 gives 3.
        /// </summary>
        public static float PlaneSignedDistance(ref Plane plane, ref Vector3 point)
        {
            float result;
            Vector3.Dot(ref plane.Normal, ref point, out result);
            return result + plane.D;
        }

        public void ClearEffects()
        {
            // Each effect is deactivated and detached before the list is emptied, so none stays in
            // the scene.
            foreach (var item in actors)
            {
                item.Deactivate();
                item.DetachFromParent();
            }
            actors.Clear();
        }

        public void RemoveAABBHelper(IPrimitiveHandle handle)
        {
            _engine.Scene.VisibilitySystem.RemovePrimitive(handle);
        }

        /// <summary>
        /// Returns the handle that RemoveAABBHelper needs to take the box out of the visibility
        /// system again.
        /// </summary>
        public IPrimitiveHandle AddAABBHelper(Vector3 min, Vector3 max)
        {
            AABBRenderable aabbR = new AABBRenderable(_resMgr);
            aabbR.SetAABB(min, max);

            IPrimitiveHandle handler = _engine.Scene.VisibilitySystem.AddPrimitive(aabbR);
            return handler;
        }

        public object CreateEffect(string name, Vector3 screenCoord)
        {
            com.talrerex.HurricaneXOL.Engine.ISFXSystemInstance sfxInstance = _resMgr.GetSFXSystemInstanceFromFileByName(name);

            // A failed load is logged as a warning, and null is returned instead of throwing.
            if (sfxInstance == null)
            {
                Log.Instance.Warn("failed to load sfx [{0}]", name);
                return null;
            }

            SFXActor sfx = new SFXActor(sfxInstance, _engine);

            sfx.SetEnable(true);
            // The effect is attached to the scene root, and its local transform is a plain
            // translation to the given coordinate.
            sfx.AttachTo(_engine.Scene.RootActor, -1);

            Matrix world = Matrix.CreateTranslation(screenCoord);

            sfx.SetLocalTransform(world);

            sfx.Activate();

            // Tracked so that ClearEffects and RefreshEffects can find it.
            actors.Add(sfx);

            return sfx;
        }

        public void RefreshEffects(string tempFile)
        {
            // The file is loaded once as a check. On failure or exception, a message is shown and
            // the existing effects are left untouched.
            try
            {
                var sfxInstance = _resMgr.GetSFXSystemInstanceFromFileByName(tempFile);
                if (sfxInstance == null)
                {
                    MessageBox.Show(string.Format("failed to load sfx [{0}]", tempFile));
                    return;
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(string.Format("failed to load sfx [{0}], error: {1}", tempFile, e.Message));
                return;
            }

            if (actors.Count == 0)
            {
                return;
            }

            // The copy is needed because ClearEffects empties actors and CreateEffect appends to
            // it. Every tracked effect is then rebuilt from tempFile at its old translation,
            // whatever file it came from.
            List<SFXActor> tempactors = new List<SFXActor>(actors);
            ClearEffects();

            actors = new List<SFXActor>();

            for (int i = 0; i < tempactors.Count; i++)
            {
                CreateEffect(tempFile, tempactors[i].GetLocalTransform().Translation);
            }
        }
        #endregion

    }
}
