// Stand-in for the engine front end the editor runs on: it loads a scene file's clip data, keeps
// the audio objects and scene, updates the actors and takes the camera of each frame into a
// view state. It draws nothing. A scene file is XML; its root element may give clipData as
// "(near,far,z,w)".
using System.Globalization;
using System.IO;
using System.Xml;
using com.talrerex.HurricaneXOL.Base;
using com.talrerex.HurricaneXOL.Engine;
using Engine.Device;
using Engine.Scene;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace Engine
{
    public class EngineX
    {
        public class InitParams
        {
            public string renderableRoot;
            public ResourceManager resMgr;
            public int shadowMapSize;
            public bool msaa;
        }

        public struct CameraState
        {
            public Vector3 eye;
            public Vector3 dir;
            public Vector3 up;
            public Matrix proj;
            public float fovy;
            public float aspect;
        }

        public struct SceneState
        {
            public Vector4 clipData;
        }

        private readonly DeviceManager _deviceMgr;
        private readonly Xbox360SceneRenderer _renderer = new Xbox360SceneRenderer();
        private readonly ViewState _viewState = new ViewState();
        private SceneGraph _scene = new SceneGraph();
        private SceneState _sceneState;

        public EngineX(DeviceManager deviceMgr, InitParams param, bool editor)
        {
            _deviceMgr = deviceMgr;
        }

        public AudioEngine AudioEngine { get; set; }
        public AudioListener AudioListener { get; set; }
        public AudioEmitter AudioEmitter { get; set; }

        public GraphicsDevice Device { get { return _deviceMgr.GraphicsDevice; } }
        public Xbox360SceneRenderer Renderer { get { return _renderer; } }
        public SceneGraph Scene { get { return _scene; } }

        /// <summary>
        /// False with a message when the file is absent or not XML; else the scene is replaced by
        /// an empty one with the file's clip data.
        /// </summary>
        public bool LoadSceneFromFile(string path, out string message)
        {
            FileSystem fs = FileSystem.Instance;
            if (!fs.FileExist(PackingOptions.Scene, path))
            {
                message = string.Format("scene file {0} not found", path);
                return false;
            }

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            try
            {
                using (Stream stream = fs.LoadStream(PackingOptions.Scene, path))
                {
                    doc.Load(stream);
                }
            }
            catch (XmlException e)
            {
                message = e.Message;
                return false;
            }

            SceneState state = new SceneState();
            XmlAttribute clip = doc.DocumentElement.Attributes["clipData"];
            if (clip != null)
            {
                string[] values = clip.Value.Trim('(', ')', ' ').Split(',');
                state.clipData = new Vector4(float.Parse(values[0], CultureInfo.InvariantCulture), float.Parse(values[1], CultureInfo.InvariantCulture),
                    float.Parse(values[2], CultureInfo.InvariantCulture), float.Parse(values[3], CultureInfo.InvariantCulture));
            }

            _sceneState = state;
            _scene = new SceneGraph();
            message = "";
            return true;
        }

        public SceneState GetCurrentSceneState()
        {
            return _sceneState;
        }

        /// <summary>Nothing to fog: the stand-in has no renderer.</summary>
        public void SetGlobalFog(bool enable, Vector4 color, float start, float end)
        {
        }

        /// <summary>Nothing to load: the stand-in has no renderer.</summary>
        public void InitRes()
        {
        }

        public void Update(float deltaTime)
        {
            _scene.RootActor.Update(deltaTime, _viewState);
        }

        public void RenderScene(CameraState cameraState)
        {
            _viewState.eye = cameraState.eye;
            _viewState.dir = cameraState.dir;
            _viewState.up = cameraState.up;
            _viewState.fovy = cameraState.fovy;
            _viewState.aspect = cameraState.aspect;
            _viewState.view = Math3D.MatrixFromCameraRH(cameraState.eye, cameraState.dir, cameraState.up, true);
            _viewState.invView = Matrix.Invert(_viewState.view);
            Matrix viewProj = _viewState.view * cameraState.proj;
            _viewState.invViewProj = Matrix.Invert(viewProj);
            Math3D.FrustumFromViewProjMatrix(_viewState.frustum, viewProj);
        }
    }
}
