/// <summary>
/// TODAY is 0 and is the default value.
/// </summary>
public enum GPBoardTimeSpan {
	TODAY = 0,
	WEEK = 1,
	ALL_TIME = 2
}

/// <summary>
/// GLOBAL is 0 and is the default value.
/// </summary>
public enum GPCollectionType {
	GLOBAL = 0,
	FRIENDS = 1
}
