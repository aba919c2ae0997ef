/*
 * Declares a scene that updates each frame and holds a root actor. It finds actors or light actors
 * by name under a given root, either directly or recursively. It also selects actors by path.
 * GetActorsByName adds its results to a list the caller supplies.
 */
using System.Collections.Generic;

namespace com.talrerex.HurricaneXOL.Engine
{
    /// <summary>
    /// 剔除数据以及当前ViewState等相关数据，由subengine管理，对user保持不可见
    /// </summary>
    public interface IScene
    {
        void Update(float deltaTime, ViewState viewState);

        IActor RootActor { get; }
        IActor GetActorByName(string name, IActor root, bool recursive);
        ILightActor GetLightActorByName(string name, IActor root, bool recursive);
        void GetActorsByName(string name, IActor root, bool recursive, List<IActor> actors);
        List<IActor> SelectActors(IActor root, string path);
        IActor SelectSingleActor(IActor root, string path);
    }
}
