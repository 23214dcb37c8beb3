/// <summary>
/// Game request kinds numbered from 1, so 0 names no member.
/// </summary>
public enum GPGameRequestType {
	TYPE_GIFT = 1,
	TYPE_WISH = 2
}
