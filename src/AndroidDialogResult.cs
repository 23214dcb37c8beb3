/// <summary>
/// Dialog outcomes; RTMManager's invite dialog handler acts only on YES and NO.
/// </summary>
public enum AndroidDialogResult {
	YES = 0,
	NO  = 1,
	RATED = 2,
	REMIND = 3,
	DECLINED = 4,
	CLOSED = 5
}
