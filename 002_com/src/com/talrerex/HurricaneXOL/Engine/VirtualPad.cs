/*
 * Holds per-key pad state in a dictionary keyed by int, alongside left and right thumbstick
 * vectors that start at zero.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace com.talrerex.HurricaneXOL.Engine
{
	public class VirtualPadState
	{
		public Dictionary<int, VirtualPadKeyState> States = new Dictionary<int, VirtualPadKeyState>();
		public Vector2 ThumbLeft = Vector2.Zero;
		public Vector2 ThumbRight = Vector2.Zero;
	}
	
	public class VirtualPadKeyState
	{
		public bool Pressed, Pressing, Released;
		public float HoldMs, ReleaseMs;
		public int RepeatCount;

		/// <summary>
		/// Clears every flag, timer and counter, leaving the instance equal in value to Empty.
		/// </summary>
		public void Reset()
		{
			Pressed = Pressing = Released = false;
			HoldMs = ReleaseMs = 0f;
			RepeatCount = 0;
		}
		
		/// <summary>
		/// Shared instance with every field false or zero.
		/// </summary>
		public static VirtualPadKeyState Empty = new VirtualPadKeyState
		{
			Pressed = false,
			Pressing = false,
			Released = false,
			HoldMs = 0f,
			ReleaseMs = 0f,
			RepeatCount = 0
		};
	}
}
