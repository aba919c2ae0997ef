// Stand-in for the engine's scene, visibility system, renderables and renderer. Nothing is drawn:
// the scene keeps its root actor and the primitives added to it, renderables hold what they are
// made from, and the renderer keeps its background color and internal render size.
using System.Collections.Generic;
using com.talrerex.HurricaneXOL.Base;
using Engine.Scene;
using Microsoft.Xna.Framework;

namespace Engine
{
    public interface IRenderable
    {
        int SortLayer { get; set; }
    }

    public class Renderable : IRenderable
    {
        private readonly string _type;
        private readonly string _id;

        public Renderable(string type, string id)
        {
            _type = type;
            _id = id;
        }

        public string Type { get { return _type; } }
        public string ID { get { return _id; } }
        public int SortLayer { get; set; }
    }

    public class RenderableFactory
    {
        private static readonly RenderableFactory _instance = new RenderableFactory();

        public static RenderableFactory Instance
        {
            get { return _instance; }
        }

        public IRenderable Create(string type, string id, ResourceManager resMgr, bool shared)
        {
            return new Renderable(type, id);
        }
    }

    public class AABBRenderable : IRenderable
    {
        private AABB _aabb;

        public AABBRenderable(ResourceManager resMgr)
        {
        }

        public AABB AABB { get { return _aabb; } }
        public int SortLayer { get; set; }

        public void SetAABB(Vector3 min, Vector3 max)
        {
            _aabb.min = min;
            _aabb.max = max;
        }
    }

    public class Xbox360SceneRenderer
    {
        public static int InternalRenderWidth;
        public static int InternalRenderHeight;

        public Vector4 BackgroundColor { get; private set; }

        public void SetBackgroundColor(Vector4 color)
        {
            BackgroundColor = color;
        }
    }
}

namespace Engine.Scene
{
    public interface IPrimitiveHandle
    {
        IRenderable Renderable { get; }
    }

    public class VisibilitySystem
    {
        private class PrimitiveHandle : IPrimitiveHandle
        {
            public IRenderable Renderable { get; set; }
        }

        private readonly List<IPrimitiveHandle> _handles = new List<IPrimitiveHandle>();

        public IPrimitiveHandle AddPrimitive(IRenderable renderable)
        {
            PrimitiveHandle handle = new PrimitiveHandle();
            handle.Renderable = renderable;
            _handles.Add(handle);
            return handle;
        }

        public void RemovePrimitive(IPrimitiveHandle handle)
        {
            _handles.Remove(handle);
        }

        public IEnumerable<IRenderable> Primitives
        {
            get
            {
                foreach (IPrimitiveHandle handle in _handles)
                {
                    yield return handle.Renderable;
                }
            }
        }
    }

    public class SceneGraph
    {
        private readonly BaseActor _rootActor = new BaseActor();
        private readonly VisibilitySystem _visibilitySystem = new VisibilitySystem();

        public SceneGraph()
        {
            _rootActor.SetEnable(true);
        }

        public BaseActor RootActor { get { return _rootActor; } }
        public VisibilitySystem VisibilitySystem { get { return _visibilitySystem; } }
    }
}
