/// <summary>
/// Lists the three device kinds the game distinguishes on iOS.
/// </summary>
public enum IOSDeviceType {
	IPHONE,
	IPAD,
	IPODTOUCH
}
