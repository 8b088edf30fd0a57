/*
 * Displays one song cover in the wrapped song-select list: cover art, grade, price, new tag and
 * ownership status. Bind swaps in a new song, caches its content type, price, accessibility and
 * best grade at the preferred difficulty, then draws through Refresh; Sync redraws through Refresh
 * too. Refresh draws from those caches, re-fetches the grade when the preferred difficulty
 * changes, and starts a cover load when none is loaded or loading. InactiveUpdate marks the caches
 * stale so the next Refresh re-reads accessibility and grade. Localized strings are cached and
 * reloaded only when the language changes.
 */
using System;
using UnityEngine;

public class UIXSongSelectListItem : UIXWrappedListItem
{
    public GameObject GradeContainer;
    public UISprite GradeIcon;
    public UISprite GradeGlow;
    public UISprite NewTag;
    public UISprite AlbumOutline;
    public UITexture LoadingTexture;
    public UITexture AlbumTexture;
    public UIButton CoverButton;
    public UILabel LblType;
    public UILabel LblStatus;
    public UILabel LblCoinCost;
    public UILabel LblLoading;
    public Transform CoinCost;
    public UISprite EntitlementStatus;
    public UIXGrade Grade;

    /// <summary>
    /// Set once the click handler is attached to CoverButton, so rebinding to other songs never
    /// attaches it twice.
    /// </summary>
    private bool BtnSelectBound;
    private SongSelect.LstSongCoverItm LstSongCoverItem;
    private Song song;

    /// <summary>
    /// Null until the first string load, which forces RefreshCachedStringsAsNeeded to load on its
    /// first call.
    /// </summary>
    private Languages? m_lastKnownLanguage = null;
    private string StrOnlyForSubscribers;
    private string StrForFree;
    private string StrForPremium;
    private string StrOwnedBy;
    private string StrFree;
    private string StrPremium;
    private string StrSubscriptionExclusive;
    private string StrSubscriptionEarlyAccessFree;
    private string StrSubscriptionEarlyAccessPremium;
    private string StrCoinCost;

    /// <summary>
    /// Copied from song.IsAccessible. Refresh treats true as owned: it shows StrOwnedBy and hides
    /// the coin cost.
    /// </summary>
    private bool entitlementLockStatus;
    /// <summary>
    /// Subscription validity is read only in Bind; stale refreshes do not re-read it.
    /// </summary>
    bool entitled = false;
    private Song.Difficulty lastDifficulty = Song.Difficulty.Unknown;

    private ChartGrade difficultyGrade;
    private Chart difficultyChart;
    
    private Song.ContentType cost = Song.ContentType.Unknown;
    /// <summary>
    /// Taken from the song's RecordSortKey in Bind and shown as the coin price.
    /// </summary>
    private uint CoinsCost = 0;
    private bool New = false;
    /// <summary>
    /// Set by InactiveUpdate and cleared by Refresh once it has re-read accessibility and grade.
    /// </summary>
    private bool updateLastKnown = false;

    public Song GetSong() {
        if (LstSongCoverItem.NotNull()) {
            return LstSongCoverItem.Data;
        } else {
            return null;
        }
    }

    public override void Bind(ItemList.ItmBase item)
    {
        if (item == null) {
            return;
        }

        LstSongCoverItem = ItemList.CastItem<SongSelect.LstSongCoverItm>(item);

        // Binding the same song again returns here, which keeps its cover load and cached values;
        // only LstSongCoverItem is replaced.
        if (song == LstSongCoverItem.Data) {
            return;
        }

        // Aborts the outgoing song's pending cover load before switching to the new song.
        if (song.Bound()) {
            song.AbortCoverLoad();
        }
        base.Bind(item);
        RefreshCachedStringsAsNeeded();

        if (song.NotNull()) {
            // Unhooking stops a late cover load of the old song from reaching this item.
            song.OnLoadCoverSucceeded -= OnLoadCoverSucceeded;
            song = null;
        }
        song = LstSongCoverItem.Data;

        LoadingTexture.color = song.ThemeColor;
        cost = song.ContentType2;
        CoinsCost = song.RecordSortKey;
        New = song.RecentlyAdded;
        lastDifficulty = SubSystem<UserAccountMgr>.Instance.PreferredDifficulty;

        difficultyChart = song.GetChart(lastDifficulty);
        difficultyGrade = difficultyChart.BestGrade;

        entitlementLockStatus = song.IsAccessible;
        // The values were just read, so the stale flag is cleared.
        updateLastKnown = false;

        entitled = SubSystem<UserAccountMgr>.Instance.IsSubscriptionValid;

        if (CoverButton.NotNull() && !BtnSelectBound) {
            UIEventListener.Get(CoverButton.gameObject).onClick += OnCoverPressed;
            BtnSelectBound = true;
        }

        // Grade is drawn with a third argument of true here and false in Refresh.
        Grade.Refresh(lastDifficulty, difficultyGrade, true);
        // If the item is not a LstSongCoverItm, the cast yields null and Refresh draws nothing.
        Refresh(item as SongSelect.LstSongCoverItm);
    }

    public override string IndexName(int i) {
        string baseName = base.IndexName(i);
        // Gives the base name plus a space and the song's Title2, or the base name alone when no
        // song is bound.
        string nestedObjectName = GetSong().NotNull() ? " " + GetSong().Title2 : string.Empty;
        return baseName + nestedObjectName;
    }

    void OnCoverPressed(GameObject go)
    {
        if(LstSongCoverItem.NotNull()){
            // A click on the cover presses the item's select button, so the cover selects through
            // the same path as that button.
            LstSongCoverItem.BtnSelect.Press();
        }
    }

    public override void Sync(ItemList.ItmBase item) {
        base.Sync(item);
        Refresh(item as SongSelect.LstSongCoverItm);
    }
    
    public virtual void SetDifficulty(Song.Difficulty difficulty)
    {
		if(AlbumOutline.Bound())
		{
	        AlbumOutline.color = SubSystem<GameplayMgr>.Instance.GetDifficultyUIColor(difficulty);	
		}
    }

    protected void RefreshCachedStringsAsNeeded()
    {
        // Reloads only on a language change. The first call, with a null language, loads all ten
        // strings and records the language.
        if (m_lastKnownLanguage == null || m_lastKnownLanguage.Value != Localize.CurrentLanguage)
        {
            StrOnlyForSubscribers = Localize.GetText("SUBSCRIPTION_ONLY");
            StrForFree = Localize.GetText("SUBSCRIPTION_FREE");
            StrForPremium = Localize.GetText("SUBSCRIPTION_PREMIUM");
            StrOwnedBy = Localize.GetText("ENTITLED_LBL");
            StrFree = Localize.GetText("FREE_CONTENT");
            StrPremium = Localize.GetText("PREMUIM_CONTENT");
            StrSubscriptionExclusive = Localize.GetText("SUBSCRIPTION_EXCLUSIVE_CONTENT");
            StrSubscriptionEarlyAccessFree = Localize.GetText("SUBSCRIPTION_EARLY_ACCESS_FREE_CONTENT");
            StrSubscriptionEarlyAccessPremium = Localize.GetText("SUBSCRIPTION_EARLY_ACCESS_PREMIUM_CONTENT");
            StrCoinCost = Localize.GetText("COINS_COUNT");

            m_lastKnownLanguage = Localize.CurrentLanguage;
        }
    }
    
    /*** Methods ***/
    public void Refresh(SongSelect.LstSongCoverItm songCover)
    {
        // Stale refresh: accessibility and best grade are re-read, but the content type, price and
        // subscription flag keep their Bind-time values.
        if (updateLastKnown) {
            entitlementLockStatus = song.IsAccessible;
            updateLastKnown = false;

            if (difficultyChart.NotNull()) {
                difficultyGrade = difficultyChart.BestGrade;
            }

            RefreshCachedStringsAsNeeded();
        }

        if (songCover.NotNull()) {
            Song.Difficulty currentDifficulty = SubSystem<UserAccountMgr>.Instance.PreferredDifficulty;
            SetDifficulty(currentDifficulty);
            bool locked = entitlementLockStatus;

            // The chart and grade are fetched again only when the preferred difficulty has changed
            // since the last draw.
            if (Grade.NotNull() && lastDifficulty != currentDifficulty) {
                lastDifficulty = currentDifficulty;
                difficultyChart = song.GetChart(lastDifficulty);
                difficultyGrade = difficultyChart.BestGrade;
            }
            Grade.Refresh(lastDifficulty, difficultyGrade, false);

            if (LblType.NotNull()) {
                LblType.text = song.NotNull() ? ContentTypeToString(cost) : string.Empty;
            }

            if (LblStatus.NotNull()) {
                // For the three subscription content types, non-subscribers see what a
                // subscription offers. Subscribers, and every other content type, see the owned
                // label only when the song is accessible.
                if (cost == Song.ContentType.SubscriptionEarlyAccessFree || cost == Song.ContentType.SubscriptionEarlyAccessPremium || cost == Song.ContentType.SubscriptionExclusive) {
                    if (!entitled) {
                        switch (cost) {
                            case Song.ContentType.SubscriptionExclusive:        LblStatus.text = StrOnlyForSubscribers;     break;
                            case Song.ContentType.SubscriptionEarlyAccessFree:  LblStatus.text = StrForFree;                break;
                            case Song.ContentType.SubscriptionEarlyAccessPremium: LblStatus.text = StrForPremium;           break;
                        }
                    } else {
                        LblStatus.text = locked ? StrOwnedBy : string.Empty;
                    }
                } else {
                    LblStatus.text = locked ? StrOwnedBy : string.Empty;
                }

            }

            // The coin icon is hidden by scaling it to zero when the song is owned, of unknown
            // type, early-access free or subscription-exclusive. For example, a Premium or Free
            // song that is not owned shows its price.
            if(locked || cost == Song.ContentType.Unknown || cost == Song.ContentType.SubscriptionEarlyAccessFree || cost == Song.ContentType.SubscriptionExclusive)
            {
                CoinCost.localScale = Vector3.zero;
            }else
            {
                CoinCost.localScale = Vector3.one;
            }

            if(LblCoinCost.NotNull()){
                // The "{1}" placeholder in the localized text is replaced with the price, so a
                // CoinsCost of 300 puts "300" there.
                LblCoinCost.text = StrCoinCost.Replace("{1}", CoinsCost.ToString());
            }
		
            if (EntitlementStatus.NotNull()) {
                // Chooses between two sprite names by ownership.
                EntitlementStatus.spriteName = locked ? "RRUI-2D_ICO_RRServer_01" : "RRUI-2D_ICO_RRServer_02";
            }

            if (NewTag.NotNull()) {
                NewTag.enabled = New;
            }

            // A load starts only when the cover is neither loading nor loaded. The handler is
            // attached before LoadCover, so a load that completes during the call still reaches
            // this item.
            if (song.IsCoverLoading == false && song.HasCover == false) {
                AlbumTexture.mainTexture = null;

                song.OnLoadCoverSucceeded += OnLoadCoverSucceeded;
                song.LoadCover(false);
            } else {
                if (song.HasCover) {
                    // The texture is assigned only when it differs from the cover, which avoids
                    // resetting the same texture every frame.
                    if (AlbumTexture.mainTexture.Differs(song.CoverTexture)) {
                        AlbumTexture.mainTexture = song.CoverTexture;
                    }
                }
            }

            // The loading label and a 0.3-alpha tinted placeholder stay visible until the cover
            // arrives.
            LblLoading.enabled = !song.HasCover;
            LoadingTexture.alpha = !song.HasCover ? 0.3f : 0f;
        }
    }

    protected override void InactiveUpdate() {
        base.InactiveUpdate();
        // Runs every inactive frame, so any refresh after the item returns re-reads accessibility
        // and grade.
        updateLastKnown = true;
    }

    private void OnLoadCoverSucceeded(Song song) {
        // The texture is set only when the loaded song is the one bound now, since a load started
        // for an earlier song can still report here.
        if (this.song == song) {
            if (song.HasCover) {
                if (AlbumTexture.mainTexture.Differs(song.CoverTexture)) {
                    AlbumTexture.mainTexture = song.CoverTexture;
                }
            }
        }

        LoadingTexture.alpha = !song.HasCover ? 0.3f : 0f;
    }

    private string ContentTypeToString(Song.ContentType type) {
        switch (type) {
            case Song.ContentType.Free:
                return StrFree;
            case Song.ContentType.Premium:
                return StrPremium;
            case Song.ContentType.SubscriptionExclusive:
                return StrSubscriptionExclusive;
            case Song.ContentType.SubscriptionEarlyAccessFree:
                return StrSubscriptionEarlyAccessFree;
            case Song.ContentType.SubscriptionEarlyAccessPremium:
                return StrSubscriptionEarlyAccessPremium;
            default:
                // Unknown and any other content types get an empty label.
                return string.Empty;
        }
    }
}
