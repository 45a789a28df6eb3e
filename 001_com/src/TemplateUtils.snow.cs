/*
 * Converts serializable template value types into Unity structs, and substitutes a fixed default
 * when the source is null.
 */
using UnityEngine;
using com.garrarel.dinotrux.common;
using com.garrarel.snowstorm.template;

public static class TemplateUtils {

	#region Fields

	private const float COLOR_DIVIDER = 255f;

	#endregion

	#region Methods

	public static Vector3 ToVector3(this Vector3Dino aVector3Dino) {

		if(aVector3Dino == null) {
			return Vector3.zero;
		}

		return new Vector3(aVector3Dino.x, aVector3Dino.y, aVector3Dino.z);
	}

	/// <summary>
	/// Unlike its siblings this is not an extension method, so call it as
	/// TemplateUtils.ToVector4(v).
	/// </summary>
	public static Vector4 ToVector4(Vector4Dino aVector4Dino) {
		
		if(aVector4Dino == null) {
			return Vector4.zero;
		}
		
		return new Vector4(aVector4Dino.x, aVector4Dino.y, aVector4Dino.z, aVector4Dino.w);
	}

	public static Color ToColor (this ColorDino aColorDino) {

		if(aColorDino == null) {
			return Color.white;
		}

		// Each 0–255 channel is divided by 255 with no clamping, so r=128 gives about 0.502 and
		// values above 255 exceed 1.
		return new Color(aColorDino.r/COLOR_DIVIDER, aColorDino.g/COLOR_DIVIDER, aColorDino.b/COLOR_DIVIDER, aColorDino.a/COLOR_DIVIDER);
	}

	#endregion

}
