/// <summary>
/// Outcome codes for a license request: licensed, retry, not licensed, or one of seven error codes,
/// numbered contiguously from 0 to 9.
/// </summary>
public enum AN_LicenseRequestResult  {
	RESULT_LICENSED  			 = 0x0,
	RESULT_RETRY 					 = 0x1,
	RESULT_NOT_LICENSED 	 = 0x2,
	ERROR_CHECK_IN_PROGRESS 	= 0x3,
	ERROR_INVALID_PACKAGE_NAME 	= 0x4,
	ERROR_INVALID_PUBLIC_KEY 	= 0x5,
	ERROR_MISSING_PERMISSION 	= 0x6,
	ERROR_NON_MATCHING_UID  = 0x7,
	ERROR_NOT_MARKET_MANAGED  = 0x8,
	ERROR_UNKNOWN 		= 0x9
}
