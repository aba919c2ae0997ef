using Microsoft.Xna.Framework.Input;

namespace com.talrerex.HurricaneXOL.Protocols.Input
{
	public enum MappingClass
	{
		Keyboard	= (1 << 0),
		GamePad		= (1 << 1),
		PCPad		= (1 << 2),
		Mouse       = (1 << 3),
	}
}
