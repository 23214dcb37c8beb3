/// <summary>
/// Sizes run 0 to 3, and 0 is the default value.
/// </summary>
public enum AN_PlusBtnSize  {
	SIZE_SMALL    = 0,
	SIZE_MEDIUM    = 1,
	SIZE_TALL 		= 2,
	SIZE_STANDARD     = 3
}

public enum AN_PlusBtnAnnotation {
	ANNOTATION_NONE =0,
	ANNOTATION_BUBBLE =1,
	ANNOTATION_INLINE  =2
}
