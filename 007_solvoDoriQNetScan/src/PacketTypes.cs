namespace solvoDor.iQNetScan
{
	/// <summary>
	/// First byte of the UDP events the service sends to registered listeners (OpCode values).
	/// </summary>
	public enum PacketTypes : byte
	{
		BAD_LICENSE = 22,
		GOOD_LICENSE = 23,
		SCAN_COMPLETE = 24,
		SCAN_START = 25,
		SCAN_DELETED = 26,
		RISK_UPDATE_COMPLETE = 36,
		STOP_PLUGINS = 37,
		EXPORT_COMPLETE = 50,
		CATEGORY_UPDATE_COMPLETE = 52
	}
}
