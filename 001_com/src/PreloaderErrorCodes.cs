/// <summary>
/// Preloader error codes; NONE is -1 and the rest count from 0 in order, so
/// NOT_ENOUGH_SPACE_ON_DRIVE is 0 and NO_COMPATIBLE_TEMPLATE_VERSION is 14, with blank lines
/// grouping members without changing values.
/// </summary>
public enum PreloaderErrorCodes
{
	NONE = -1,

	NOT_ENOUGH_SPACE_ON_DRIVE,
	
	FETCH_ASSETBUNDLE_VERSION_FAILED,
	INCOMPATIBLE_ASSETBUNDLE_VERSION,
	ASSETBUNDLE_DOWNLOAD_FAILED,
	SERVER_ASSET_BUNDLE_VERSION_LESS_THAN_MIN,
	SERVER_DO_NO_RESPOND,
	NO_ASSETBUNDLE_AND_OFFLINE,
	ASSET_BUNDLE_CHECK_UPDATE_FAILED,
	ASSET_BUNDLE_NOT_CONFIGURED,
	ERROR_NOT_IDLE,

	CENSUS_FAILED_TO_LOAD,

	TEMPLATE_FAILED_TO_LOAD,
	NO_TEMPLATE_AND_OFFLINE,
	TEMPLATE_LESS_THAN_MINIMUM_VERSION,
	NO_COMPATIBLE_TEMPLATE_VERSION,
}
