namespace solvoDor.iQFileScan
{
	/// <summary>
	/// Requests to the iQFileScanServer service plug-in. It does not answer CheckPassword and
	/// ChangePassword, which nothing here sends.
	/// </summary>
	internal enum Command : byte
	{
		GetVersion = 0,
		GetDatabaseConnection = 2,
		SetDatabaseConnection = 4,
		CheckPassword = 6,
		ChangePassword = 8,
		CancelScan = 10,
		GetInstallationID = 12,
		GetLicense = 14,
		SetLicense = 16,
		RegisterClient = 18,
		UnregisterClient = 20,
		GetBadWordList = 38,
		DeleteFile = 53
	}

	/// <summary>
	/// The service plug-in's replies.
	/// </summary>
	internal enum Response : byte
	{
		Version = 1,
		DatabaseConnection = 3,
		DatabaseConnectionSaved = 5,
		PasswordResult = 7,
		ChangePasswordResult = 9,
		CancelScanResult = 11,
		InstallationID = 13,
		License = 15,
		LicenseSaved = 17,
		RegisterClient = 19,
		BadWordList = 39,
		DeleteFile = 54
	}

	/// <summary>
	/// The first byte of the service's UDP events.
	/// </summary>
	internal enum udpCommands : byte
	{
		scanComplete = 24,
		scanStarted = 25
	}
}
