/*
 * Declares four option enums for image effects; explicit values fix each member's stored integer.
 */
using UnityEngine;

namespace UnityStandardAssets.ImageEffects {
	public enum HDRBloomMode {
		Auto = 0, On = 1, Off = 2,
	}

	public enum BloomScreenBlendMode : int {
		Screen = 0,
		Add = 1,
	}

	public enum LensflareStyle34 {
		Ghosting = 0,
		Anamorphic = 1,
		Combined = 2,
	}

	public enum TweakMode34 {
		Basic = 0,
		Complex = 1,
	}
}
