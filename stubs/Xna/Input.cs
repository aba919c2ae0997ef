// Stand-in for the XNA Framework 3.1 input types (Microsoft.Xna.Framework.Input).
namespace Microsoft.Xna.Framework.Input
{
    public enum ButtonState
    {
        Released,
        Pressed
    }
}
