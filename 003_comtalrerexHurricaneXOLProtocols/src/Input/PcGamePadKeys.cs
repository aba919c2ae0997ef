/*
 * Numbers PC gamepad buttons from 0, so each value is one less than its name's number: Button1 is
 * 0 and Button12 is 11.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Soopah.Xna.Input;

namespace com.talrerex.HurricaneXOL.Protocols.Input
{
	public enum PcGamePadKeys
	{
		Button1 = 0,
		Button2,
		Button3,
		Button4,
		Button5,
		Button6,
		Button7,
		Button8,
		Button9,
		Button10,
		Button11,
		Button12
	}
}
