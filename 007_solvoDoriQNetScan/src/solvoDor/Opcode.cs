/*
 * Gives each request, response and event kind a fixed numeric code, numbered consecutively from
 * 0x0 to 0x3a with no gaps or repeats.
 */
namespace solvoDor
{
	/// <summary>
	/// Every value is set explicitly, so reordering members does not renumber existing codes; a new
	/// member needs an unused value such as 0x3b.
	/// </summary>
	public enum OpCode
	{
		GetServiceVersion_req = 0x0,
		GetServiceVersion_res = 0x1,
		GetDatabase_req = 0x2,
		GetDatabase_res = 0x3,
		SetDatabase_req = 0x4,
		SetDatabase_res = 0x5,
		CheckPassword_req = 0x6,
		CheckPassword_res = 0x7,
		ChangePassword_req = 0x8,
		ChangePassword_res = 0x9,
		CancelScan_req = 0xa,
		CancelScan_res = 0xb,
		GetInstallationID_req = 0xc,
		GetInstallationID_res = 0xd,
		GetLicense_req = 0xe,
		GetLicense_res = 0xf,
		SetLicense_req = 0x10,
		SetLicense_res = 0x11,
		RegisterClientListener_req = 0x12,
		RegisterClientListener_res = 0x13,
		UnregisterClientListener_req = 0x14,
		UnregisterClientListener_res = 0x15,
		/// <summary>
		/// The even-request, odd-response pairing of the earlier codes ends here: five event codes,
		/// 0x16 to 0x1a, shift the parity, so SendSupportMail_req is 0x1b.
		/// </summary>
		BadLicense_event = 0x16,
		GoodLicense_event = 0x17,
		ScanComplete_event = 0x18,
		ScanStarted_event = 0x19,
		ScanDeleted_event = 0x1a,
		SendSupportMail_req = 0x1b,
		SendSupportMail_res = 0x1c,
		RegisterClientListenerNew_req = 0x1d,
		RegisterClientListenerNew_res = 0x1e,
		UnregisterClientListenerNew_req = 0x1f,
		UnregisterClientListenerNew_res = 0x20,
		CheckPluginLicense_req = 0x21,
		CheckPluginLicense_res = 0x22,
		RequestRiskUpdate_req = 0x23,
		RequestRiskUpdate_res = 0x24,
		/// <summary>
		/// StopPlugins_req has no matching _res member, so the next pair starts at 0x26.
		/// </summary>
		StopPlugins_req = 0x25,
		RequestBadWordList_req = 0x26,
		RequestBadWordList_res = 0x27,
		UpdateClientSetting_req = 0x28,
		UpdateClientSetting_res = 0x29,
		SendClientLibrary_req = 0x2a,
		SendClientLibrary_res = 0x2b,
		UpdateClientList_req = 0x2c,
		UpdateClientList_res = 0x2d,
		GetClientSetting_req = 0x2e,
		GetClientSetting_res = 0x2f,
		ExportHTML_req = 0x30,
		ExportHTML_res = 0x31,
		ExportHTMLComplete_res = 0x32,
		RequestCategoryUpdate_req = 0x33,
		RequestCategoryUpdate_res = 0x34,
		DeleteRemoteFile_req = 0x35,
		DeleteRemoteFile_res = 0x36,
		CategoryRestore_req = 0x37,
		CategoryRestore_res = 0x38,
		RiskRestore_req = 0x39,
		RiskRestore_res = 0x3a
	}
}
