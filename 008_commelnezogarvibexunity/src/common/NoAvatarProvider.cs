using UnityEngine;

namespace com.melnezo.garvibex.unity.common
{
    /// <summary>
    /// Shared fallback texture, null until set.
    /// </summary>
    public class NoAvatarProvider
	{
		/// <summary>
		/// No avatar texture.
		/// </summary>
		public static Texture2D NoAvatarTexture { get; set; }
	}
}
