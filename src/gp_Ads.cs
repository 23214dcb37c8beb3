/// <summary>
/// Numbering starts at 1, so default(GADBannerSize) is 0, which names no size.
/// </summary>
public enum GADBannerSize {
	BANNER                          = 1,
	SMART_BANNER                    = 2,
	FULL_BANNER                     = 3,
	LEADERBOARD                     = 4,
	MEDIUM_RECTANGLE                = 5
}

/// <summary>
/// Success is 0, so the default value reads as success.
/// </summary>
public enum GADInAppResolution {
	RESOLUTION_SUCCESS              = 0,
	RESOLUTION_FAILURE              = 1,
	RESOLUTION_INVALID_PRODUCT      = 2,
	RESOLUTION_CANCELLED            = 3		
}
