/*
 * Declares an actor that carries a light, with a 32-bit lit-group mask and an exclude flag that
 * are set together.
 */
namespace com.talrerex.HurricaneXOL.Engine
{
    public interface ILightActor : IActor
    {
        ILight GetLight();
        bool IsVisible();

        uint GetLitGroupFlags();
        bool IsExcludeGroups();
        void SetLitGroupFlags(uint flags, bool exclude);

        ILight Light { get; }
    }
}
