/*
 * Builds one ad placement's settings from an XML-style tag reader and tracks when that placement
 * may fire again. The constructor sets defaults and fills eight fallback slots. It then walks tags
 * until the closing AdPlacement tag, passing numbered fallback tags to the helper methods at the
 * end. After construction, callers report shows and skips through MarkTriggeredNow and
 * MarkSkippedNow. Those calls update two counters in the system data store under keys built from
 * Trigger, which IsReTriggerAllowed and IsRewardRetriggerReady then read, so placements that share
 * a Trigger value also share both counters.
 */
using UnityEngine;
using System;
using System.Globalization;
using System.Xml.Serialization;
using CodeStage.AntiCheat.ObscuredTypes;
using Game;

public class AdPlacement
{
	#region data
	// our main data:
	public ObscuredString Package { get; protected set; }
	public PlatformInfo.Type Store { get; protected set; }
	public ObscuredString Trigger { get; protected set; }
	public ObscuredBool ShowOnTablets { get; protected set; }
	public ObscuredBool ShowOnPhones { get; protected set; }
	public AdType Type { get; protected set; }
	public AdBannerSize BannerSize { get; protected set; }
	public string Zone { get; protected set; }
	public int CustomX { get; protected set; }
	public int CustomY { get; protected set; }
	public float ChanceToShow { get; protected set; }
	public ObscuredFloat ResetTime { get; protected set; }
	public ObscuredInt ReTriggerBuffer { get; protected set; }
	public ObscuredInt ReTriggerRewardBuffer { get; protected set; }

	/// <summary>
	/// Each slot is addressed by the digit suffix of tags such as ZoneFallback0 through
	/// ZoneFallback7, and the constructor fills every slot before parsing so the helpers can index
	/// without null checks.
	/// </summary>
	public FallbackData[] Fallbacks = new FallbackData[MaxFallBacks];

	private const int MaxFallBacks = 8;

	/// <summary>
	/// One alternate ad setup for this placement; until a numbered fallback tag sets them,
	/// ChanceToUse is 0, Type and BannerSize are None, and CustomX and CustomY are 0.
	/// </summary>
	public class FallbackData
	{
		public ObscuredFloat ChanceToUse;
		public AdType Type;
		public AdBannerSize BannerSize;
		public ObscuredString Zone;
		public ObscuredInt CustomX;
		public ObscuredInt CustomY;
	}

	/// <summary>
	/// Starts at construction time and is moved forward only by MarkTriggeredNow; it lives in
	/// memory, while both buffers are kept in the data store.
	/// </summary>
	DateTime nextTimeToTrigger = DateTime.Now;
	#endregion data

	#region accessors
	/// <summary>
	/// Refills the general retrigger count to its configured value on every show, then either
	/// refills the reward count (for a reward show) or counts it down by one.
	/// </summary>
	public void MarkTriggeredNow( bool bWasReward )
	{
		// ResetTime is read as minutes, so a ResetTime of 30 at 10:00 moves the next trigger time
		// to 10:30.
		nextTimeToTrigger = DateTime.Now.AddMinutes( ResetTime );

		SubSystem<DataStoreMgr>.Instance.SetInt( DataStoreType.System, "ReTriggerBuffer_" + Trigger, ReTriggerBuffer, true);

		// Example with ReTriggerRewardBuffer 3: a reward show stores 3, then three non-reward
		// shows take it to 2, 1 and 0, and at 0 IsRewardRetriggerReady turns true.
		if( !bWasReward )
		{
            DecrementRewardBuffer();
		}
		else
		{
			SubSystem<DataStoreMgr>.Instance.SetInt( DataStoreType.System, "ReTriggerRewardBuffer_" + Trigger, ReTriggerRewardBuffer, true );
		}
	}

	// called when actually skipped this is aimed to replace the retrigger buffer in 
	// cases where the ad couldn't even launch we don't want to add to the buffer. even 
	// though we might not always avoid adding to the buffer its good to call this.
	public void MarkSkippedNow()
	{
		// The stored count is read with the configured ReTriggerBuffer passed alongside the key,
		// and each skip lowers it by one, so a stored 2 becomes 1 and then 0 after two skips.
		int retriggerBuffer = SubSystem<DataStoreMgr>.Instance.GetInt( DataStoreType.System, "ReTriggerBuffer_" + Trigger, ReTriggerBuffer, true );

		// dont reduce the amount to below 0
		if( retriggerBuffer > 0 )
		{
			// A count already at 0 is left unchanged, so extra skips cannot drive it negative.
			SubSystem<DataStoreMgr>.Instance.SetInt( DataStoreType.System, "ReTriggerBuffer_" + Trigger, retriggerBuffer - 1, true );
		}
	}

    /// <summary>
    /// Uses the same floor-at-zero rule as MarkSkippedNow, but on the reward counter key.
    /// </summary>
    protected void DecrementRewardBuffer()
    {
        int reward_count = SubSystem<DataStoreMgr>.Instance.GetInt( DataStoreType.System, "ReTriggerRewardBuffer_" + Trigger, ReTriggerRewardBuffer, true );

        if( reward_count > 0 )
        {
            SubSystem<DataStoreMgr>.Instance.SetInt( DataStoreType.System, "ReTriggerRewardBuffer_" + Trigger, reward_count - 1, true );
        }
    }

	// true when the next trigger time falls on the same day and the retrigger buffer is used up
	public bool IsReTriggerAllowed
	{
		get
		{
			if( DateUtils.IsLastDateSameDay( nextTimeToTrigger, DateTime.Now ) )
			{
				// A count at or below zero means enough shows or skips have used up the buffer
				// that MarkTriggeredNow last refilled.
				return SubSystem<DataStoreMgr>.Instance.GetInt( DataStoreType.System, "ReTriggerBuffer_" + Trigger, ReTriggerBuffer, true ) <= 0;
			}
			else
			{
				return false;
			}
		}
	}

    /// <summary>
    /// True once the stored reward count reaches zero or below, which takes ReTriggerRewardBuffer
    /// non-reward shows after the last reward show.
    /// </summary>
    public bool IsRewardRetriggerReady
    {
        get
        {
            int buff = SubSystem<DataStoreMgr>.Instance.GetInt( DataStoreType.System, "ReTriggerRewardBuffer_" + Trigger, ReTriggerRewardBuffer, true );

            if( buff <= 0 )
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
	#endregion

	#region constructor
	/// <summary>
	/// Defaults are assigned before any tag is read, so a tag that is missing or fails to parse
	/// leaves the placement with these values.
	/// </summary>
	public AdPlacement( DbXmlReader reader )
	{
		Package = string.Empty;
		Store = PlatformInfo.Type.Unknown;
		BannerSize = AdBannerSize.None;
		Type = AdType.None;
		ChanceToShow = 1;
		ShowOnPhones = true;
		ShowOnTablets = true;
		Zone = StringHolder.Text;
		ReTriggerBuffer = 0;
		ReTriggerRewardBuffer = 0;

		// Every slot gets a fresh object here because the field initializer only allocates the
		// array, leaving all eight entries null.
		for( int i = 0; i < MaxFallBacks; ++i )
		{
			Fallbacks[i] = new FallbackData();
			Fallbacks[i].ChanceToUse = 0f;
			Fallbacks[i].Type = AdType.None;
			Fallbacks[i].Zone = ObscuredStringHolder.ObscuredString;
			Fallbacks[i].BannerSize = AdBannerSize.None;
			Fallbacks[i].CustomX = 0;
			Fallbacks[i].CustomY = 0;
		}

		// Skips tags until an opening AdPlacement tag; the current tag is checked before the first
		// Read, so a reader already positioned on that tag is parsed at once.
		while( true )
		{
			if( reader.tagName == "AdPlacement" && reader.isOpeningTag )
			{
				// Each Read advances one tag; tag names must match exactly, and only opening tags
				// carry content that is used.
				while( reader.Read() )
				{
					if( reader.tagName == "AdPlacement" && !reader.isOpeningTag )
					{
						// The constructor ends at the closing AdPlacement tag, leaving the reader
						// on it; if input runs out first, control drops to the outer Read, and the
						// loop breaks once that Read also fails.
						return;
					}
					else if( reader.tagName == "Package" && reader.isOpeningTag )
					{
						Package = new string( reader.content.ToCharArray() );
					}
					else if( reader.tagName == "Store" && reader.isOpeningTag )
					{
						try
						{
							// Enum.Parse is case-sensitive and throws on an unknown name, which
							// the catch turns into Unknown, so a misspelled store never aborts the
							// parse.
							Store = (PlatformInfo.Type) Enum.Parse( typeof( PlatformInfo.Type ), reader.content );
						}
						catch( Exception )
						{
							Store = PlatformInfo.Type.Unknown;
						}
					}
					else if( reader.tagName == "BannerSize" && reader.isOpeningTag )
					{
						try
						{
							BannerSize = (AdBannerSize) Enum.Parse( typeof( AdBannerSize ), reader.content );
						}
						catch( Exception )
						{
							BannerSize = AdBannerSize.None;
						}
					}
					else if( reader.tagName == "Trigger" && reader.isOpeningTag )
					{
						Trigger = new string( reader.content.ToCharArray() );
					}
					else if( reader.tagName == "Zone" && reader.isOpeningTag )
					{
						Zone = new string( reader.content.ToCharArray() );
						// An empty Zone tag falls back to the same default the constructor
						// assigned.
						if( string.IsNullOrEmpty( Zone ) )
						{
							Zone = StringHolder.Text;
						}
					}
					else if( XMLFallBackZoneHelper( reader ) )
					{
						continue;
					}
                    else if( XMLFallBackTypeHelper( reader ) )
                    {
                        continue;
                    }
                    else if( XMLFallBackChanceHelper( reader ) )
                    {
                        continue;
                    }
                    else if( XMLFallBackXHelper( reader ) )
                    {
                        continue;
                    }
                    else if( XMLFallBackYHelper( reader ) )
                    {
                        continue;
                    }
                    else if( XMLFallBackBannerHelper( reader ) )
                    {
                        continue;
                    }
                    // AdPlacement
					else if( reader.tagName == "Type" && reader.isOpeningTag )
					{
						try
						{
							Type = (AdType) Enum.Parse( typeof( AdType ), reader.content );
						}
						catch( Exception )
						{
							Type = AdType.None;
						}
					}
					else if( reader.tagName == "CustomX" && reader.isOpeningTag )
					{
						try
						{
							CustomX = Convert.ToInt32( reader.content );
						}
						catch( Exception )
						{
							CustomX = 0;
						}
					}
					else if( reader.tagName == "CustomY" && reader.isOpeningTag )
					{
						try
						{
							CustomY = Convert.ToInt32( reader.content );
						}
						catch( Exception )
						{
							CustomY = 0;
						}
					}
					else if( reader.tagName == "ShowOnPhones" && reader.isOpeningTag )
					{
						try
						{
							// Any integer above zero means true, so "2" gives true and "0" or "-1"
							// give false; text that is not a number throws, and the empty catch
							// keeps the earlier value, true by default.
							ShowOnPhones = Convert.ToInt32( reader.content ) > 0 ? true : false;
						}
						catch
						{
						}
					}
					else if( reader.tagName == "ShowOnTablets" && reader.isOpeningTag )
					{
						try
						{
							ShowOnTablets = Convert.ToInt32( reader.content ) > 0 ? true : false;
						}
						catch
						{
						}
					}
					else if( reader.tagName == "ChanceToShow" && reader.isOpeningTag )
					{
						try
						{
							// Parsed with the invariant number format. If parsing fails,
							// the earlier value is kept, which defaults to 1.
							ChanceToShow = Convert.ToSingle( reader.content, CultureInfo.InvariantCulture );
						}
						catch
						{
						}
					}
					else if( reader.tagName == "ResetTime" && reader.isOpeningTag )
					{
						try
						{
							// The value is in minutes, as MarkTriggeredNow uses it; if parsing
							// fails, the empty catch keeps whatever value ResetTime already had.
							ResetTime = Convert.ToSingle( reader.content, CultureInfo.InvariantCulture );
						}
						catch
						{
						}
					}
					else if( reader.tagName == "ReTriggerBuffer" && reader.isOpeningTag )
					{
						try
						{
							// Sets the value MarkTriggeredNow stores as the full retrigger count;
							// text that is not a number resets it to 0.
							ReTriggerBuffer = Convert.ToInt32( reader.content );
						}
						catch( Exception )
						{
							ReTriggerBuffer = 0;
						}
					}
					else if( reader.tagName == "ReTriggerRewardBuffer" && reader.isOpeningTag )
					{
						try
						{
							ReTriggerRewardBuffer = Convert.ToInt32( reader.content );
						}
						catch( Exception )
						{
							ReTriggerRewardBuffer = 0;
						}
					}
				}
			}

			if( !reader.Read() )
			{
				break;
			}
		}
	}
	#endregion constructor

	#region helper methods
    /// <summary>
    /// Matches ZoneFallback0 to ZoneFallback7 only, so a tag with a higher index falls through to
    /// the later checks and is ignored. A closing tag with a matching name also returns false.
    /// </summary>
    bool XMLFallBackZoneHelper( DbXmlReader reader )
    {
        for( int i = 0; i < MaxFallBacks; i++ )
        {
            // the fallback zone goes in here
            if( reader.tagName == "ZoneFallback" + i )
            {
                if( reader.isOpeningTag )
                {
                    Fallbacks[i].Zone = new string( reader.content.ToCharArray() );
                    if( string.IsNullOrEmpty( Fallbacks[i].Zone ) )
                    {
                        Fallbacks[i].Zone = ObscuredStringHolder.ObscuredString;
                    }
					 
                    return true;
                }
            }
        }
        return false;
    }

    bool XMLFallBackTypeHelper( DbXmlReader reader )
    {
        for( int i = 0; i < MaxFallBacks; i++ )
        {
            // The catch in this helper resets the fallback to None on an unknown name, as for the
            // main Type.
            if( reader.tagName == "TypeFallback" + i && reader.isOpeningTag )
            {
                try
                {
                    Fallbacks[i].Type = (AdType)Enum.Parse( typeof( AdType ), reader.content );
                }
                catch
                {
                    Fallbacks[i].Type = AdType.None;
                }
                return true;
            }
        }
        return false;
    }

    bool XMLFallBackChanceHelper( DbXmlReader reader )
    {
        for( int i = 0; i < MaxFallBacks; i++ )
        {
            if( reader.tagName == "ChanceToUseFallback" + i )
            {
                if( reader.isOpeningTag )
                {
                    try
                    {
                        // Parsed with the invariant number format like ChanceToShow, so "0.25" is
                        // read the same on every device locale; bad text resets the chance to 0.
                        Fallbacks[i].ChanceToUse = Convert.ToSingle( reader.content, CultureInfo.InvariantCulture );
                    }
                    catch
                    {
                        Fallbacks[i].ChanceToUse = 0f;
                    }
                    return true;
                }
            }
        }
        return false;
    }

    bool XMLFallBackXHelper( DbXmlReader reader )
    {
        for( int i = 0; i < MaxFallBacks; i++ )
        {
            if( reader.tagName == "CustomXFallback" + i )
            {
                if( reader.isOpeningTag )
                {
                    try
                    {
                        Fallbacks[i].CustomX = Convert.ToInt32( reader.content );
                    }
                    catch( Exception )
                    {
                        Fallbacks[i].CustomX = 0;
                    }
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Matches only opening BannerSizeFallback0 to BannerSizeFallback7 tags, and bad sizes become
    /// None.
    /// </summary>
    bool XMLFallBackBannerHelper( DbXmlReader reader )
    {
        for( int i = 0; i < MaxFallBacks; i++ )
        {
            // banner size fallback
            if( reader.tagName == "BannerSizeFallback" + i && reader.isOpeningTag )
            {
                try
                {
                    Fallbacks[i].BannerSize = (AdBannerSize) Enum.Parse( typeof( AdBannerSize ), reader.content );
                }
                catch
                {
                    Fallbacks[i].BannerSize = AdBannerSize.None;
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Mirrors the X helper for CustomYFallback tags, with the same reset to 0 on text that is not
    /// a number.
    /// </summary>
    bool XMLFallBackYHelper( DbXmlReader reader )
    {
        for( int i = 0; i < MaxFallBacks; i++ )
        {
            if( reader.tagName == "CustomYFallback" + i )
            {
                if( reader.isOpeningTag )
                {
                    try
                    {
                        Fallbacks[i].CustomY = Convert.ToInt32( reader.content );
                    }
                    catch( Exception )
                    {
                        Fallbacks[i].CustomY = 0;
                    }
                    return true;
                }
            }
        }
        return false;
    }
	#endregion
}
