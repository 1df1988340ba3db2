using System;

/// <summary>
/// Flags sit in the high byte, leaving the low 24 bits free for a tile index.
/// </summary>
[Flags]
public enum tk2dTileFlags {
	None = 0x00000000,
	FlipX = 0x01000000,
	FlipY = 0x02000000,
	Rot90 = 0x04000000,
};

namespace SeltaVex
{
	public enum LineOffset {
		Centered = 0,
		Inner,
		Outer,
	}
}

namespace PriveLio.MultiPlayer
{
	public enum PACKET {
		READY = 1,
		PLAY,
		FIN,
		REQFIN,
		REMATCH,
	}
}

namespace PriveLio.Quest
{
	public enum STATE {
		TRACKING = 0,
		ACHIEVED,
		REWARDED,
	}
}
