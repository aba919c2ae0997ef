// Stand-in for the engine's actor tree: actors with a local transform, an enable flag and child
// actors, and the effect actor that runs one effect instance. Update walks the enabled actors.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using com.talrerex.HurricaneXOL.Engine;
using Microsoft.Xna.Framework;

namespace Engine.Scene
{
    public class BaseActor
    {
        private readonly List<BaseActor> _children = new List<BaseActor>();
        private BaseActor _parent;
        private bool _enabled;
        private Matrix _localTransform = Matrix.Identity;

        public BaseActor Parent
        {
            get { return _parent; }
        }

        public ReadOnlyCollection<BaseActor> Children
        {
            get { return _children.AsReadOnly(); }
        }

        public void SetEnable(bool enable)
        {
            _enabled = enable;
        }

        public bool IsEnabled()
        {
            return _enabled;
        }

        /// <summary>The stand-in has no attach points, so the index is not used.</summary>
        public void AttachTo(BaseActor parent, int attachPointIndex)
        {
            DetachFromParent();
            parent._children.Add(this);
            _parent = parent;
        }

        public void DetachFromParent()
        {
            if (_parent != null)
            {
                _parent._children.Remove(this);
                _parent = null;
            }
        }

        public void SetLocalTransform(Matrix local)
        {
            _localTransform = local;
        }

        public Matrix GetLocalTransform()
        {
            return _localTransform;
        }

        public virtual void Update(float deltaTime, ViewState viewState)
        {
            if (!_enabled)
            {
                return;
            }

            foreach (BaseActor child in _children.ToArray())
            {
                child.Update(deltaTime, viewState);
            }
        }
    }

    public class SFXActor : BaseActor
    {
        private readonly ISFXSystemInstance _instance;

        public SFXActor(ISFXSystemInstance instance, EngineX engine)
        {
            _instance = instance;
        }

        public ISFXSystemInstance Instance
        {
            get { return _instance; }
        }

        public void Activate()
        {
            _instance.Activate();
        }

        public void Deactivate()
        {
            _instance.Deactivate();
        }

        public override void Update(float deltaTime, ViewState viewState)
        {
            if (IsEnabled())
            {
                _instance.Update(deltaTime, viewState);
            }
            base.Update(deltaTime, viewState);
        }
    }
}
