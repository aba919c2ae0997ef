/*
 * Lists content packing categories, with Default as the zero value.
 */
namespace com.talrerex.HurricaneXOL.Engine
{
    public enum PackingOptions
    {
        Default,

        Material,
        Renderable,
        UI,

        Skeleton,

        A3D,
        Gamedata,

        Scene,

        Sfx,

        Misc
    }
}
