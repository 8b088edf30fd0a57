/*
 * Wraps one award database record, held by Id through a DbRecordLink, and answers display and
 * unlock questions about it. Each property falls back to "Invalid" or false when the record cannot
 * be resolved.
 */
using System;

public class Award
{
    DbRecordLink<DbAward> m_link;

    public Award(DbAward award)
    {
        m_link = new DbRecordLink<DbAward>();
        m_link.Id = award.Id;
    }

    public string DisplayName
    {
        get { return HasRecord ? Localize.GetText(m_link.record.award_display_name_key) : "Invalid"; }
    }

    public string Description
    {
        get { return HasRecord ? Localize.GetText(m_link.record.award_details_key) : "Invalid"; }
    }

    public bool IsFeatured
    {
        // Reports the record's secret flag.
        get { return HasRecord ? m_link.record.secret : false; }
    }

    public bool IsUnlocked
    {
        // Unlocked when a nonzero value is stored under "Award_" plus the Id in the local-only
        // store. AwardCollection.UnlockedCount reads the same key.
        get { return HasRecord ? 0 != SubSystem<DataStoreMgr>.Instance.GetInt(DataStoreType.DS_LOCALONLY, "Award_" + m_link.Id, 0, true) : false; }
    }

    public bool IsAvailable
    {
        get
        {
            // An award with no collection is always available. Otherwise it is available when its
            // collection is accessible or can be bought.
            if (HasRecord && (m_link.record.AwardCollection.record != null))
            {
                var collection = new AwardCollection(m_link.record.AwardCollection.record);
                if (collection.IsAccessible || collection.RequiresPurchase)
                {
                    return true;
                }
                return false;
            }
            return true;
        }
    }

    public DateTime UnlockDate
    {
        get
        {
            if(!IsUnlocked)
            {
                return DateTime.MinValue;
            }
            // The date is read from the User store, not the local-only store that holds the unlock
            // flag. A missing entry falls back to the text of DateTime.MinValue.
            return DateTime.Parse(SubSystem<DataStoreMgr>.Instance.GetString(DataStoreType.User, "Award_Date_" + m_link.Id, DateTime.MinValue.ToString(), true));
        }
    }

    public bool HasRecord
    {
        get { return m_link != null && m_link.record != null; }
    }
}
