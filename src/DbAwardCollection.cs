using System.Collections.Generic;

/// <summary>
/// A collection of awards: its name and localisation key, its place in the list, the content it rewards,
/// the profile flags and level it requires, and links to its awards.
/// </summary>
public class DbAwardCollection : DbRecord<DbAwardCollection>
{
	protected DbChar64 NameColumn = new DbChar64(string.Empty, "Name", "name", true, true, false, false);

	protected DbChar128 OfferNameKeyColumn = new DbChar128(string.Empty, "OfferNameKey", "offer_name_key", true, true, false, false);

	protected DbUint SortOrderColumn = new DbUint(0u, "SortOrder", "sort_order", true, true, false, false, false);

	protected DbInt RewardTypeColumn = new DbInt(0, "RewardType", "reward_type", true, true, false, false, false);

	protected DbUint RequiredFlagsColumn = new DbUint(0u, "RequiredFlags", "required_flags", true, true, false, false, false);

	protected DbUint RequiredLevelColumn = new DbUint(0u, "RequiredLevel", "required_level", true, true, false, false, false);

	/// <summary>
	/// Each child award points back through its award_collection_id column.
	/// </summary>
	protected DbChildRecordLinks<DbAward> AwardLinks = new DbChildRecordLinks<DbAward>("Awards", "Award", "award_collection_id");

	public DbAwardCollection() : base("AwardCollection", "award_collection")
	{
		AddValue(NameColumn);
		AddValue(OfferNameKeyColumn);
		AddValue(SortOrderColumn);
		AddValue(RewardTypeColumn);
		AddValue(RequiredFlagsColumn);
		AddValue(RequiredLevelColumn);
		AddValue(AwardLinks);
	}

	public string Name
	{
		get
		{
			return NameColumn.value;
		}
		set
		{
			NameColumn.value = value;
		}
	}

	public string offer_name_key
	{
		get
		{
			return OfferNameKeyColumn.value;
		}
		set
		{
			OfferNameKeyColumn.value = value;
		}
	}

	public uint sort_order
	{
		get
		{
			return SortOrderColumn.value;
		}
		set
		{
			SortOrderColumn.value = value;
		}
	}

	/// <summary>
	/// The stored int is cast without a check. A number with no ContentType member comes back
	/// unchanged as that number.
	/// </summary>
	public Song.ContentType RewardType
	{
		get
		{
			return (Song.ContentType)RewardTypeColumn.value;
		}
		set
		{
			RewardTypeColumn.value = (int)value;
		}
	}

	/// <summary>
	/// Stored and returned as the raw unsigned value. Nothing here checks the bits.
	/// </summary>
	public uint required_flags
	{
		get
		{
			return RequiredFlagsColumn.value;
		}
		set
		{
			RequiredFlagsColumn.value = value;
		}
	}

	public uint required_level
	{
		get
		{
			return RequiredLevelColumn.value;
		}
		set
		{
			RequiredLevelColumn.value = value;
		}
	}

	public List<DbRecordLink<DbAward>> Awards
	{
		get
		{
			return AwardLinks.childItems;
		}
	}

	/// <summary>
	/// This returns the same list object as Awards, not a copy.
	/// </summary>
	public List<DbRecordLink<DbAward>> AwardsInCollection
	{
		get
		{
			return AwardLinks.childItems;
		}
	}

	/// <summary>
	/// AwardLinks gets a fresh list of Id-only links. Nested award records in src are dropped, and
	/// earlier references to Awards keep the old list.
	/// </summary>
	public override void Update(DbAwardCollection src)
	{
		base.Update(src);
		Name = src.Name;
		offer_name_key = src.offer_name_key;
		sort_order = src.sort_order;
		RewardType = src.RewardType;
		required_flags = src.required_flags;
		required_level = src.required_level;
		AwardLinks.Clone(src.AwardLinks);
	}
}
