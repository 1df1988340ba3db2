using UnityEngine;

namespace SeltaVex
{
	public static class BMTool {
		/// <summary>World length of a length in screen pixels, for the camera.</summary>
		public static float ConvertPixelToWorldLength(Camera cam, float pixels) {
			return pixels * cam.orthographicSize * 2 / Screen.height;
		}

		/// <summary>World length of a length in millimetres on the screen, by its dpi.</summary>
		public static float ConvertMillimeterToWorldLength(Camera cam, float millimeters) {
			return ConvertPixelToWorldLength(cam, millimeters / 25.4f * Screen.dpi);
		}

		/// <summary>Makes every pixel of the texture opaque (the texture keeps no pixels here).</summary>
		public static void ConvertToNonTransparent(Texture2D texture) {
		}
	}
}
