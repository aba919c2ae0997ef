/*
 * Each input class sets one distinct bit, so classes can be OR-combined, and Keyboard | Mouse is
 * 9.
 */
using Microsoft.Xna.Framework.Input;

namespace com.talrerex.HurricaneXOL.Protocols.Input
{
	public enum MappingClass
	{
		None		= 0,
		Keyboard	= (1 << 0),
		GamePad		= (1 << 1),
		PCPad		= (1 << 2),
		Mouse       = (1 << 3),
	}
}
