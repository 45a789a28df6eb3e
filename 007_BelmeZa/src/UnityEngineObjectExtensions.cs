using System.Linq;

using UnityEngine;

using Object = UnityEngine.Object;

namespace BelmeZa
{
	/// <summary>
	/// Text dumps of Unity objects. FullDescription wraps a PartialDescription in braces, and the
	/// body is indented one tab deeper than the closing brace.
	/// </summary>
	public static class UnityEngineObjectExtensions
	{
		#region FULL-DESCRIPTIONS
		public static string FullDescription(this Object aObj, int aIndentLevel = 0)
		{
			// Unity's overloaded == also treats destroyed objects as null, so these describe as
			// null instead of throwing.
			if (aObj == null)
				return string.Format("{{({0}) null}}", typeof(Object));

			// "{{" and "}}" are escaped braces in string.Format.
			return string.Format("{{\n{1}\n{0}}}", Indentation(aIndentLevel), PartialDescription(aObj, aIndentLevel + 1));
		}

		private static string PartialDescription(this Object aObj, int aIndentLevel = 0)
		{
			if (aObj == null)
				return string.Format("({0}) null", typeof(Object));

			// {3:X8} shows the instance ID as eight hex digits, for example 42 gives 0000002A. A
			// negative ID shows its two's-complement bits.
			return string.Format("{0}name: \"{1}\",\n{0}type: {2},\n{0}instanceID: {3} (0x{3:X8}),\n{0}hideFlags: {4}", 
				Indentation(aIndentLevel),
				aObj.name, aObj.GetType(), 
				aObj.GetInstanceID(), 
				aObj.hideFlags);
		}

		#endregion FULL-DESCRIPTIONS

		/// <summary>
		/// Generates text that describes <paramref name="aGmObj"/> in-full and its properties.
		/// <para>
		/// This method basically plays the muse to <see cref="BelmeZa.UnityEngineObjectExtensions.PartialDescription(GameObject, int)"/>
		/// </para>
		/// </summary>
		/// <param name="aGmObj">subject</param>
		/// <param name="aIndentLevel">tab-level</param>
		/// <returns>A description of <paramref name="aGmObj"/></returns>
		/// <seealso cref="BelmeZa.UnityEngineObjectExtensions.PartialDescription(GameObject, int)"/>
		public static string FullDescription(this GameObject aGmObj, int aIndentLevel = 0)
		{
			if (aGmObj == null)
				return string.Format("{{({0}) null}}", typeof(GameObject));

			// Recursion runs GameObject to Transform to child GameObjects, so a deep hierarchy
			// gives long output and deep calls.
			return string.Format("{{\n{1}\n{0}}}", Indentation(aIndentLevel), PartialDescription(aGmObj, aIndentLevel + 1));
		}

		/// <summary>
		/// Generates text that describes <paramref name="aGmObj"/> and its immediate components.
		/// </summary>
		/// <param name="aGmObj">subject</param>
		/// <param name="aIndentLevel">tab-level</param>
		/// <returns>A description of <paramref name="aGmObj"/></returns>
		private static string PartialDescription(this GameObject aGmObj, int aIndentLevel = 0)
		{
			if (aGmObj == null)
				return string.Format("({0}) null", typeof(GameObject));

			// The component list includes the Transform. Because the lambda's static type is
			// Component, the Transform is described there through the Component overload, without
			// its children.
			var compDescriptions = aGmObj.GetComponents<Component>() .Select(aComp => aComp.FullDescription(aIndentLevel + 1)).ToArray();
			// Only the first component gets Indentation(1) as a prefix. The rest are indented by
			// the join separator.
			return string.Format("{1},\n{0}activeInHierarchy: {2},\n{0}activeSelf: {3},\n{0}isStatic:{4},\n{0}layer: {5},\n{0}tag: \"{6}\",\n{0}transform: {7}\n{0}Components: [\n{0}{8}\n{0}]",
				Indentation(aIndentLevel), PartialDescription((Object)aGmObj, aIndentLevel),
				aGmObj.activeInHierarchy, aGmObj.activeSelf, aGmObj.isStatic, aGmObj.layer, aGmObj.tag, aGmObj.transform.FullDescription(aIndentLevel), 
				Indentation(1) + string.Join(",\n" + Indentation(aIndentLevel + 1), compDescriptions));
		}

		/// <summary>
		/// Generates text that describes <paramref name="aCmp"/> in-full and its properties.
		/// <para>
		/// This method basically plays the muse to <see cref="BelmeZa.UnityEngineObjectExtensions.PartialDescription(Component, int)"/>
		/// </para>
		/// </summary>
		/// <param name="aCmp">subject</param>
		/// <param name="aIndentLevel">tab-level</param>
		/// <returns>A description of <paramref name="aCmp"/></returns>
		/// <seealso cref="BelmeZa.UnityEngineObjectExtensions.PartialDescription(Component, int)"/>
		public static string FullDescription(this Component aCmp, int aIndentLevel = 0)
		{
			if (aCmp == null)
				return string.Format("{{({0}) null}}", typeof(Component));

			return string.Format("{{\n{1}\n{0}}}", Indentation(aIndentLevel), PartialDescription(aCmp, aIndentLevel + 1));
		}

		/// <summary>
		/// Generates text that describes <paramref name="aCmp"/> and its immediate components.
		/// </summary>
		/// <param name="aCmp">subject</param>
		/// <param name="aIndentLevel">tab-level</param>
		/// <returns>A description of <paramref name="aCmp"/></returns>
		private static string PartialDescription(this Component aCmp, int aIndentLevel = 0)
		{
			if (aCmp == null)
				return string.Format("({0}) null", typeof(Component));

			// A Component adds nothing beyond the Object fields.
			return PartialDescription((Object)aCmp, aIndentLevel);
		}

		public static string FullDescription(this Transform aTrn, int aIndentLevel = 0)
		{
			if (aTrn == null)
				return string.Format("{{({0}) null}}", typeof(Transform));

			return string.Format("{{\n{1}\n{0}}}", Indentation(aIndentLevel), PartialDescription(aTrn, aIndentLevel + 1));
		}

		private static string PartialDescription(this Transform aTrn, int aIndentLevel = 0)
		{
			if (aTrn == null)
				return string.Format("({0}) null", typeof(Transform));

			// childCount is read once; children attached while the loop runs are not described.
			var childrendescriptions = new string[aTrn.childCount];
			for (int i = 0; i < childrendescriptions.Length; i++)
				childrendescriptions[i] = aTrn.GetChild(i).gameObject.FullDescription(aIndentLevel + 1);

			return string.Format("{1},\n{0}localPosition: {3}; position: {4}\n{0}localEulerAngles: {5}; eulerAngles: {6}\n{0}localScale: {7}; lossyScale: {8}\n{0}Children: [\n{0}{2}\n{0}]",
				Indentation(aIndentLevel), PartialDescription((Component)aTrn, aIndentLevel),
				Indentation(1) + string.Join(",\n" + Indentation(aIndentLevel + 1), childrendescriptions), aTrn.localPosition, aTrn.position,
				aTrn.localEulerAngles, aTrn.eulerAngles, aTrn.localScale, aTrn.lossyScale);
		}

		private static string Indentation(int aLevel)
		{
			// One tab per level, and a level of 0 gives an empty string. A negative level throws
			// ArgumentOutOfRangeException.
			return new string('\t', aLevel);
		}

		/// <summary>
		/// Uses the appropriate method of destoying an <paramref name="aObject"/> based upon whether the game's
		/// state is that of editing or gameplay.
		/// </summary>
		/// <param name="aObject"></param>
		public static void Destroy(this Object aObject)
		{
			// Outside play mode destruction is immediate; in play mode, including inside the
			// editor, it is deferred to the end of the frame.
			if (!Application.isPlaying)
				Object.DestroyImmediate(aObject);
			else
				Object.Destroy(aObject);
		}
	}// class UnityEngineObjectExtensions
}// namespace BelmeZa
