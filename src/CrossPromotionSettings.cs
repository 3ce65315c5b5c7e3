/// <summary>
/// Settings and shared state of the cross promotion.
/// </summary>
public static class CrossPromotionSettings
{
	public static bool isOnline = false;
	public static bool isActive = false;
	public static bool isUpdatingContent = false;

	// Where the single config file is downloaded from when online.
	public static string SINGLE_CONFIGFILE_URL = "http://clients.studio.example/crosspromotiontest/config.xml";

	public const bool DEBUG_OVERRIDE_IS_ONLINE = false;
	public const bool DEBUG_IS_ONLINE = false;
	public const bool DEBUG_FORCE_UPDATE_CONFIGFILE = false;
	public const bool DEBUG_FORCE_LOCALRESOURCES = false;
	public const bool SKIP_UNLOCK = false;
}
