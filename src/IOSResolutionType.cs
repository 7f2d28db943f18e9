/// <summary>
/// Combines each iOS device kind with a resolution class such as low or high.
/// </summary>
public enum IOSResolutionType {
	IPHONE_LOW_RES,
	IPHONE_HIGH_RES,
	IPHONE_5_RES,
	IPAD_LOW_RES,
	IPAD_HIGH_RES,
	IPODTOUCH_LOW_RES,
	IPODTOUCH_HIGH_RES,
	IPODTOUCH_5_RES
}
