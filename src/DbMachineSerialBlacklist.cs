/*
 * Record for machine_serial_black_list with no columns of its own; Update only runs the base copy.
 */
using UnityEngine;


public class DbMachineSerialBlacklist : DbRecord<DbMachineSerialBlacklist>
{
	public DbMachineSerialBlacklist() : base("MachineSerialBlacklist", "machine_serial_black_list")
	{
	}

	public override void Update(DbMachineSerialBlacklist src)
	{
		base.Update(src);
	}
}
