/// <summary>
/// Which store a DataStoreMgr value belongs to. User values are kept per logged-in user;
/// MachineLocalScore values are never written.
/// </summary>
public enum DataStoreType
{
	User,
	System,
	Prefs,
	Machine,
	MachineLocalScore,
	DS_LOCALONLY
}
