/*
 * Holds one terms of service entry: a version number, the legal text, region flags, a required age
 * and a banned flag. Each column is registered in the constructor and exposed through a plain
 * property. Update copies all five after the base copy.
 */
using System;


public class DbTermsOfService : DbRecord<DbTermsOfService>
{
	protected DbUint VersionColumn = new DbUint(0u, "Version", "version", true, true, false, false, false);

	protected DbString LegalTextColumn = new DbString(string.Empty, "LegalText", "legal_text", true, true, false);

	/// <summary>
	/// Defaults to 0, whereas the region flags in DbSong start with every bit set.
	/// </summary>
	protected DbUint RegionFlagsColumn = new DbUint(0u, "RegionFlags", "region_flags", true, true, false, false, false);

	/// <summary>
	/// This is a uint, so a required age cannot be negative; a new entry starts at 0.
	/// </summary>
	protected DbUint RequiredAgeColumn = new DbUint(0u, "RequiredAge", "required_age", true, true, false, false, false);

	protected DbBool BannedColumn = new DbBool(false, "Banned", "banned", true, true, false);

	public DbTermsOfService() : base("TermsOfService", "terms_of_service")
	{
		AddValue(VersionColumn);
		AddValue(LegalTextColumn);
		AddValue(RegionFlagsColumn);
		AddValue(RequiredAgeColumn);
		AddValue(BannedColumn);
	}

	public uint Version
	{
		get
		{
			return VersionColumn.value;
		}
		set
		{
			VersionColumn.value = value;
		}
	}

	public string LegalText
	{
		get
		{
			return LegalTextColumn.value;
		}
		set
		{
			LegalTextColumn.value = value;
		}
	}

	public uint RegionFlags
	{
		get
		{
			return RegionFlagsColumn.value;
		}
		set
		{
			RegionFlagsColumn.value = value;
		}
	}

	public uint RequiredAge
	{
		get
		{
			return RequiredAgeColumn.value;
		}
		set
		{
			RequiredAgeColumn.value = value;
		}
	}

	public bool Banned
	{
		get
		{
			return BannedColumn.value;
		}
		set
		{
			BannedColumn.value = value;
		}
	}

	public override void Update(DbTermsOfService src)
	{
		base.Update(src);
		Version = src.Version;
		LegalText = src.LegalText;
		RegionFlags = src.RegionFlags;
		RequiredAge = src.RequiredAge;
		Banned = src.Banned;
	}
}
