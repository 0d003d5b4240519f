namespace solvoDor.iQNetScan
{
	/// <summary>
	/// Target types of scan and group members, by the IQ_TargetTypes IDs (iQDatabase.TargetType):
	/// PC is DomainPC, Server is WorkgroupPC. SambaServer has no IQ_TargetTypes row.
	/// </summary>
	public enum TargetTypes
	{
		Domain = 2,
		PC = 3,
		Workgroup = 4,
		Server = 5,
		IP = 6,
		IPRange = 7,
		IPMask = 8,
		Group = 9,
		SambaServer = 10
	}
}
