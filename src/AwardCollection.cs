/*
 * Wraps one award collection record by Id and derives its name, sort order, content type, award
 * list, unlock progress and access state. IsAccessible decides access from profile flags and
 * level. IsFree and RequiresPurchase decide it from the content type plus a stored receipt. A
 * receipt counts only if it equals the lowercase hex MD5 of the collection Id followed by the user
 * Id. When the record is missing, properties return empty, zero or Free defaults.
 */
using System;
using System.Collections.Generic;

public class AwardCollection
{
    DbRecordLink<DbAwardCollection> m_link;

    public AwardCollection(DbAwardCollection collection)
    {
        m_link = new DbRecordLink<DbAwardCollection>();
        m_link.Id = collection.Id;
    }

    public string CollectionName
    {
        get { return HasRecord ? Localize.GetText(m_link.record.offer_name_key) : "Invalid"; }
    }

    public uint SortOrder
    {
        get { return HasRecord ? m_link.record.sort_order : 0; }
    }

    public Song.ContentType ContentType
    {
        get { return HasRecord ? m_link.record.RewardType : Song.ContentType.Free; }
    }

    public uint AwardCount
    {
        // Counts every award link, including links whose record does not resolve; Awards skips
        // those.
        get { return HasRecord ? (uint)m_link.record.Awards.Count : 0; }
    }

    public List<Award> Awards
    {
        get
        {
            var results = new List<Award>();

            if (m_link.record != null)
            {
                var awards = m_link.record.Awards;
                foreach (var dbAwardLink in awards)
                {
                    if (dbAwardLink.record != null)
                    {
                        results.Add(new Award(dbAwardLink.record));
                    }
                }
            }

            return results;
        }
    }

    public uint UnlockedCount
    {
        get
        {
            uint progress = 0;

            if (HasRecord)
            {
                foreach (var awardLink in m_link.record.Awards)
                {
                    // Same key and store that Award.IsUnlocked reads.
                    var bIsAwarded = 0 != SubSystem<DataStoreMgr>.Instance.GetInt(DataStoreType.DS_LOCALONLY, "Award_" + awardLink.Id, 0, true);
                    if (bIsAwarded)
                    {
                        progress++;
                    }
                }
            }

            return progress;
        }
    }

    public bool IsAccessible
    {
        get
        {
            if (HasRecord)
            {
                // True only when the collection has required flags, none of those flags are set in
                // the profile, and the level is high enough. For example, required 0b100 with
                // profile 0b011 passes the flag test, while required flags of 0 always give false.
                if ((m_link.record.required_flags != 0) &&
                    ((m_link.record.required_flags & SubSystem<UserAccountMgr>.Instance.ProfileFlags) == 0))
                {
                    if (SubSystem<UserAccountMgr>.Instance.Level >= m_link.record.required_level)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }

    public bool RequiresPurchase
    {
        get
        {
            if (!IsAccessible && !IsFree)
            {
                // Only premium and early-access premium collections that are neither accessible
                // nor free need buying.
                if (ContentType == Song.ContentType.Premium || ContentType == Song.ContentType.SubscriptionEarlyAccessPremium)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public bool IsFree
    {
        get { return ContentType == Song.ContentType.Free || HasValidReceipt(); }
    }

    public bool IsRetired
    {
        get
        {
            return false;
        }
    }

    public bool IsArchived
    {
        get
        {
            return false;
        }
    }

    public bool HasRecord
    {
        get { return m_link != null && m_link.record != null; }
    }

    bool HasValidReceipt()
    {
        if (!HasRecord)
        {
            return false;
        }

        if (!string.IsNullOrEmpty(Receipt))
        {
            // For Id 12 and user Id 345 the hashed text is "12345", and the receipt must be the
            // 32-character lowercase hex digest of that text.
            var toHash = string.Concat(m_link.Id.ToString(), SubSystem<UserAccountMgr>.Instance.UserId.ToString());
            var bytes = System.Text.Encoding.ASCII.GetBytes(toHash);
            var hash = System.Security.Cryptography.MD5.Create().ComputeHash(bytes);
            var validationString = BitConverter.ToString(hash).Replace("-", string.Empty).ToLower();

            // The comparison is case-sensitive, so an uppercase digest does not match.
            return (0 == string.Compare(validationString, Receipt, StringComparison.InvariantCulture));
        }

        return false;
    }

    public string Receipt
    {
        get { return HasRecord ? SubSystem<DataStoreMgr>.Instance.GetString(DataStoreType.User, "AwardCollectionReceipt_" + m_link.Id, string.Empty, true) : string.Empty; }
        // Without a record the value is still written, under the key ending in -1.
        set { SubSystem<DataStoreMgr>.Instance.SetString(DataStoreType.User, "AwardCollectionReceipt_" + (HasRecord ? m_link.Id : -1), value, true); }
    } 
}
