/// <summary>
/// Activity result codes backed by int, where OK is -1 and canceled is 0.
/// </summary>
public enum AdroidActivityResultCodes : int {
	RESULT_OK = -1, 
	RESULT_CANCELED = 0, 
	RESULT_FIRST_USER = 1
}
