/*
 * Fixed string values for the census item type field.
 */
namespace com.garrarel.snowstorm.versioning.census
{
	public static class CensusItemTypes
	{
		public const string Template = "TEMPLATE";
		public const string AssetBundle = "ASSET";
		public const string File = "FILE";
	}
}
