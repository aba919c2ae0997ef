/*
 * Declares a scene actor that has a name, a parent and indexed children, and local and global
 * transforms. An actor attaches to a parent at an attach point chosen by name or index and can be
 * detached again. It updates each frame with the view state, can be enabled or disabled, and
 * records its owning scene.
 */
using Microsoft.Xna.Framework;

namespace com.talrerex.HurricaneXOL.Engine
{
    public interface IActor
    {
        void SetName(string name);
        string GetName();

        int GetChildNum();
        IActor GetChild(int index);
        IActor GetParent();

        UpdateTask GetTask();
        void Update(float deltaTime, ViewState viewState);
        void UpdateFaceToCamera(ViewState viewState);
        void UpdatePositionToCamera(ViewState viewState);

        string UserProperties { get; set; }

        void SetLocalTransform(Matrix local);
        Matrix GetLocalTransform();
        void SetGlobalTransform(Matrix global);
        Matrix GetGlobalTransform();
        /// <summary>
        /// Returns the global transform at the given attach point rather than at the actor's own
        /// origin.
        /// </summary>
        Matrix GetGlobalTransformByAttachPoint(int attachPointIndex);

        /// <summary>
        /// Maps an attach point ID to the index used by the other attach point methods.
        /// </summary>
        int GetAttachPointIndexByID(int ID);
        int GetAttachPointNum();
        string GetAttachPointName(int index);
        int GetCurrentAttachPointIndexToParent();

        void AttachTo(IActor parent, string attachPointName);
		void AttachTo(IActor parent, int attachPointIndex);
		void DetachFromParent();

        void SetIScene(IScene scene);
        IScene GetIScene();
        void SetEnable(bool enable);
        bool IsEnabled();
        bool IsDescendantOf(IActor ancestor);
        bool IsVisible();
    }
}
