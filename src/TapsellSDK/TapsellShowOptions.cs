/*
 * Options for showing an ad: a rotation mode taken from the ROTATION constants, plus back,
 * immersive and dialog flags.
 */
namespace TapsellSDK
{
	public class TapsellShowOptions
	{
		public static int ROTATION_LOCKED_PORTRAIT = 1;
		public static int ROTATION_LOCKED_LANDSCAPE = 2;
		public static int ROTATION_UNLOCKED = 3;
		public static int ROTATION_LOCKED_REVERSED_PORTRAIT = 4;
		public static int ROTATION_LOCKED_REVERSED_LANDSCAPE = 5;
		/// <summary>
		/// Defaults to unlocked rotation.
		/// </summary>
		public int rotationMode = ROTATION_UNLOCKED;
		public bool backDisabled = false;
		public bool immersiveMode = false;
		public bool showDialog = false;
	}
}
