using System.Collections.Generic;

/// <summary>
/// One award: its name and localisation keys, whether it stays hidden until won, its XP, coin and
/// unlock bonuses, the collection it belongs to and the predicates that must all hold to win it.
/// </summary>
public class DbAward : DbRecord<DbAward>
{
	protected DbChar64 NameColumn = new DbChar64(string.Empty, "Name", "name", true, true, false, false);

	protected DbChar128 DisplayNameKeyColumn = new DbChar128(string.Empty, "AwardDisplayNameKey", "award_display_name_key", true, true, false, false);

	protected DbChar128 DetailsKeyColumn = new DbChar128(string.Empty, "AwardDetailsKey", "award_details_key", true, true, false, false);

	protected DbBool SecretColumn = new DbBool(false, "Secret", "secret", true, true, false);

	protected DbFloat XpPercentColumn = new DbFloat(0f, "XpPercent", "xp_percent", true, true, false, false, false);

	protected DbFloat CoinMultiplierColumn = new DbFloat(0f, "CoinMultiplier", "coin_multiplier", true, true, false, false, false);

	protected DbUint UnlockBonusQtyColumn = new DbUint(0u, "UnlockBonusQty", "unlock_bonus_qty", true, true, false, false, false);

	/// <summary>
	/// The link holds the collection's Id. Update copies only that Id.
	/// </summary>
	public DbRecordLink<DbAwardCollection> AwardCollection = new DbRecordLink<DbAwardCollection>("AwardCollection", "award_collection_id", true);

	protected DbChildRecordLinks<DbAwardPredicate> PredicateLinks = new DbChildRecordLinks<DbAwardPredicate>("Predicates", "Predicate", "award_id");

	/// <summary>
	/// A column declared above but not passed to AddValue is not part of this record's value list.
	/// New columns need both the field and the call.
	/// </summary>
	public DbAward() : base("Award", "award")
	{
		AddValue(NameColumn);
		AddValue(DisplayNameKeyColumn);
		AddValue(DetailsKeyColumn);
		AddValue(SecretColumn);
		AddValue(XpPercentColumn);
		AddValue(CoinMultiplierColumn);
		AddValue(UnlockBonusQtyColumn);
		AddValue(AwardCollection);
		AddValue(PredicateLinks);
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

	public string award_display_name_key
	{
		get
		{
			return DisplayNameKeyColumn.value;
		}
		set
		{
			DisplayNameKeyColumn.value = value;
		}
	}

	/// <summary>
	/// Title returns the localisation key, not display text. Callers still have to look it up.
	/// </summary>
	public string Title
	{
		get
		{
			return award_display_name_key;
		}
	}

	public string award_details_key
	{
		get
		{
			return DetailsKeyColumn.value;
		}
		set
		{
			DetailsKeyColumn.value = value;
		}
	}

	/// <summary>
	/// Description is also the details key, not localised text.
	/// </summary>
	public string Description
	{
		get
		{
			return award_details_key;
		}
	}

	public bool secret
	{
		get
		{
			return SecretColumn.value;
		}
		set
		{
			SecretColumn.value = value;
		}
	}

	public float XpPercent
	{
		get
		{
			return XpPercentColumn.value;
		}
		set
		{
			XpPercentColumn.value = value;
		}
	}

	public float CoinMultiplier
	{
		get
		{
			return CoinMultiplierColumn.value;
		}
		set
		{
			CoinMultiplierColumn.value = value;
		}
	}

	public uint UnlockBonusQty
	{
		get
		{
			return UnlockBonusQtyColumn.value;
		}
		set
		{
			UnlockBonusQtyColumn.value = value;
		}
	}

	/// <summary>
	/// This is the live list. Update replaces it with a new one through Clone, so a reference taken
	/// before an Update goes stale.
	/// </summary>
	public List<DbRecordLink<DbAwardPredicate>> Predicates
	{
		get
		{
			return PredicateLinks.childItems;
		}
	}

	/// <summary>
	/// Every column is copied from src. The collection link and the predicates keep only their Ids,
	/// so nested records held by src are not carried over.
	/// </summary>
	public override void Update(DbAward src)
	{
		base.Update(src);
		Name = src.Name;
		award_display_name_key = src.award_display_name_key;
		award_details_key = src.award_details_key;
		secret = src.secret;
		XpPercent = src.XpPercent;
		CoinMultiplier = src.CoinMultiplier;
		UnlockBonusQty = src.UnlockBonusQty;
		AwardCollection.Id = src.AwardCollection.Id;
		PredicateLinks.Clone(src.PredicateLinks);
	}
}
