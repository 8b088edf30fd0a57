/*
 * Displays one song's album cover with its content type, ownership icon, status text and coin
 * cost, tinted by difficulty. Bind stores the song and fills these fields once. Refresh runs again
 * on every ActiveUpdate and keeps the cover texture in step with loading, showing the placeholder
 * and requesting a load until the song has a cover.
 */
using System;
using UnityEngine;

public class UIXAlbumCover : UIXBehavior {
  public UILabel LblType;
  public UILabel LblStatus;
  public UILabel LblCoinCost;
  public Transform CoinCost;

  public UISprite EntitlementStatus;

  public UISprite AlbumOutline;
  public UISprite AlbumShadow;
  public UITexture LoadingTexture;
  public UITexture AlbumTexture;

  private Song m_Song;

  public void Bind(Song song, Song.Difficulty difficulty) {
    m_Song = song;
    SetDifficulty(difficulty);
    bool isOwned = m_Song.IsAccessible;
    LoadingTexture.mainTexture = SubSystem<LibraryMgr>.Instance.LoadingCoverResource;

    if (LblType.NotNull()) LblType.text = song.NotNull() ? ContentTypeToString(song.ContentType2) : string.Empty;

    if (LblCoinCost.NotNull())
    {
      // The coin count comes from the song's RecordSortKey, substituted for {1} in the localized
      // text.
      LblCoinCost.text = Localize.GetText("COINS_COUNT").Replace("{1}", song.RecordSortKey.ToString());
    }

    if (EntitlementStatus.NotNull()) EntitlementStatus.spriteName = (isOwned ? "RRUI-2D_ICO_RRServer_01" : "RRUI-2D_ICO_RRServer_02");

    if (LblStatus.NotNull()) LblStatus.text = song.IsAccessible ? Localize.GetText("ENTITLED_LBL") : string.Empty;
    if(CoinCost!=null)
    {
      // The coin cost is shown, by scaling it to one, only for premium or early-access premium
      // songs that are not accessible; otherwise it is scaled to zero.
      if (isOwned == false && (song.ContentType2 == Song.ContentType.Premium || song.ContentType2 ==  Song.ContentType.SubscriptionEarlyAccessPremium))
      {
        CoinCost.localScale = Vector3.one;
      }
      else
      {
        CoinCost.localScale = Vector3.zero;
      }
    }
    
    Refresh();
  }

  private string ContentTypeToString(Song.ContentType type) {
    switch (type) {

      case Song.ContentType.Free:
        return Localize.GetText("FREE_CONTENT");
      case Song.ContentType.Premium:
        return Localize.GetText("PREMUIM_CONTENT"); 
      case Song.ContentType.SubscriptionExclusive:
        return Localize.GetText("SUBSCRIPTION_EXCLUSIVE_CONTENT");
      case Song.ContentType.SubscriptionEarlyAccessFree:
        return Localize.GetText("SUBSCRIPTION_EARLY_ACCESS_FREE_CONTENT");
      case Song.ContentType.SubscriptionEarlyAccessPremium:
        return Localize.GetText("SUBSCRIPTION_EARLY_ACCESS_PREMIUM_CONTENT");
      default:
        return string.Empty;
    }
  }

  protected void SetCover(Texture cover) {
    if (AlbumTexture != null) AlbumTexture.mainTexture = cover;
  }

  public virtual void SetDifficulty(Song.Difficulty difficulty) {
    if (AlbumShadow) AlbumShadow.color = SubSystem<GameplayMgr>.Instance.GetDifficultyUIColor(difficulty);
    if (AlbumOutline) AlbumOutline.color = SubSystem<GameplayMgr>.Instance.GetDifficultyUIColor(difficulty);
  }

  protected override void ActiveUpdate() {
    base.ActiveUpdate();
    Refresh();
  }

  public void Refresh() {
    if (m_Song.NotNull()) {
      // While the cover is loading or missing, the placeholder shows and LoadCover is called again
      // on each refresh; once the cover is loaded, the texture is only reassigned when it differs.
      if (m_Song.IsCoverLoading || !m_Song.HasCover) {
        SetCover(SubSystem<LibraryMgr>.Instance.LoadingCoverResource);
        m_Song.LoadCover();
      } else if (m_Song.HasCover) {
        if (AlbumTexture.mainTexture != m_Song.CoverTexture) {
          SetCover(m_Song.CoverTexture);
        }
      }

      if (m_Song.HasCover == false) {
        // The load-priority flag is true only for the song that SongSelect currently has loaded.
        m_Song.SetLoadCoverPrority(State<SongSelect>.Instance.LoadedSong == m_Song);
      }

      // The loading overlay is half transparent while the cover is loading or missing, and hidden
      // once the cover is in.
      if (LoadingTexture.NotNull()) LoadingTexture.alpha = (m_Song.IsCoverLoading || !m_Song.HasCover) ? 0.5f : 0.0f;
    }
  }
}
