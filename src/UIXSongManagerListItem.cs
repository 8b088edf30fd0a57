/*
 * Mirrors one song-manager list entry onto five widgets. Bind attaches each widget to the matching
 * field of the list item, and Sync and Refresh only redraw them. Bind must come first for the
 * widgets to show item data, and Refresh skips any widget that is not bound.
 */
using UnityEngine;

public class UIXSongManagerListItem : UIXListItem
{
	public UIXLabel LblSongTitle;
	public UIXLabel LblArtist;
	public UIXToggle TglEnabled;
	public UIXLabel LblSongStatus;
	public UIXLabel LblInstallStatus;
	
	private LstSongItm LstSongItem;

	public override void Bind(ItemList.ItmBase item)
	{
		base.Bind(item);
		LstSongItem = ItemList.CastItem<LstSongItm>(item);
		// If the cast yields null, the base binding has still run but the widgets keep whatever
		// they were bound to before.
		if(LstSongItem == null)
			return;
		
		LblSongTitle.Bind(LstSongItem.LblTitle);
		LblArtist.Bind(LstSongItem.LblArtist);
		TglEnabled.Bind(LstSongItem.TglEnabled);
		LblSongStatus.Bind(LstSongItem.LblSongStatus);
		LblInstallStatus.Bind(LstSongItem.LblInstallStatus);
	}
	
	public override void Sync(ItemList.ItmBase item)
	{
		base.Sync(item);
		LstSongItem = ItemList.CastItem<LstSongItm>(item);
		if(LstSongItem == null)
			return;
		
		LblSongTitle.Refresh();
		LblArtist.Refresh();
		TglEnabled.Refresh();
		LblSongStatus.Refresh();
		LblInstallStatus.Refresh();
	}
	
	public override void Refresh()
	{
		base.Refresh();
		if(Is.Bound(LblSongTitle))
			LblSongTitle.Refresh();
		if(Is.Bound(LblArtist))
			LblArtist.Refresh();
		if(Is.Bound(TglEnabled))
			TglEnabled.Refresh();
		if(Is.Bound(LblSongStatus))
			LblSongStatus.Refresh();
		if(Is.Bound(LblInstallStatus))
			LblInstallStatus.Refresh();
	}
}
