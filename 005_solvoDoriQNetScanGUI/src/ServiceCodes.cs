namespace solvoDor.iQNetScan
{
	/// <summary>
	/// CheckPassword results.
	/// </summary>
	internal enum ServicePasswordCheck
	{
		OK = 0,
		Unknown = 1,
		BadPassword = 2
	}

	/// <summary>
	/// Request bytes the iQNetScan service plug-in handles.
	/// </summary>
	internal enum ClientToService : byte
	{
		CHECKPASSWORD = 0,
		REQUESTVERSION = 1,
		REQUESTDATABASESETTINGS = 2,
		SETDATABASESETTINGS = 4,
		CHANGEPASSWORD = 6,
		CANCELSCAN = 8,
		REQUESTINSTALLATIONID = 12,
		GETLICENSE = 14,
		SETLICENSE = 16,
		EMAILSUPPORT = 27,
		REGISTERLISTENER = 29,
		UNREGISTERLISTENER = 31,
		RETRIEVERISKUPDATE = 35,
		EXPORTHTMLREPORT = 48,
		RETRIEVECATEGORYUPDATE = 51,
		RESTORECATEGORYUPDATE = 55,
		RESTORERISKUPDATE = 57
	}

	/// <summary>
	/// Reply bytes of the iQNetScan service plug-in.
	/// </summary>
	internal enum ServiceToClient : byte
	{
		RETURNVERSION = 2,
		RETURNDATABASESETTINGS = 3,
		SUCCESS = 5,
		CHECKPASSWORD = 7,
		CHANGEPASSWORD = 9,
		CANCELSCAN = 11,
		RETURNINSTALLATIONID = 13,
		GETLICENSE = 15,
		SETLICENSE = 17,
		EMAILSUPPORT = 28,
		REGISTERLISTENER = 30,
		RETRIEVERISKUPDATE = 36,
		EXPORTHTMLREPORT = 49,
		RETRIEVECATEGORYUPDATE = 52,
		RESTORECATEGORYUPDATE = 56,
		RESTORERISKUPDATE = 58
	}

}
