/*
 * Keeps a scroll slider and two captions in step with the song-cover list, in both directions.
 * Bind hooks the list's rebuild and selection events and the slider's change event. Moving the
 * slider selects the cover at the matching step. A selection change writes a category caption for
 * the current sort method and moves the slider. A rebuild resizes the slider to one step per cover
 * and copies the sort-method caption.
 */
using System;

using UnityEngine;

public class UIXSongScroll : UIXBehavior {
    public UISlider ScrollBar;
    public UILabel SortedBy;
    public UILabel Catagory;

    public ItemList _linkedSongList;
    
    public void Bind(ItemList<Song, SongSelect.LstSongCoverItm> lstCovers) {
        // The null check on the linked list stops a second Bind from adding duplicate handlers. A
        // later Bind with a different list is ignored.
        if (_linkedSongList.Null()) {
            lstCovers.OnRebuilt += OnRebuilt;
            lstCovers.OnSelectionChanged += OnSelectionChanged;
            EventDelegate.Add(ScrollBar.onChange, OnSliderChanged);
            _linkedSongList = lstCovers;
        }
    }

    private void OnSliderChanged() {
        int index = 0;

        // Maps the slider value to a step index. With 5 steps and value 0.6 this gives
        // round(0.6×4) = round(2.4) = 2. With 0 or 1 step the index stays 0.
        if (ScrollBar.numberOfSteps > 1) {
            index = (int)Mathf.Round(ScrollBar.value * (ScrollBar.numberOfSteps - 1));
        }

        SongSelect.LstSongCoverItm songSelectItm = State<SongSelect>.Instance.LstCovers.GetItem(index) as SongSelect.LstSongCoverItm;

        if (songSelectItm.NotNull()) {
            // Does not re-select a cover that is already selected, such as when UpdateSliderValue
            // has just moved the slider to it.
            if (!songSelectItm.IsSelected()) {
                songSelectItm.Select();
            }
        }
    }

    private void OnSelectionChanged(ItemList<Song, SongSelect.LstSongCoverItm>.Item prior, ItemList<Song, SongSelect.LstSongCoverItm>.Item selected) {
        if (Catagory.NotNull()) {
            Song song = selected.Data;
            if (song.NotNull()) {
                switch (SubSystem<UserAccountMgr>.Instance.SongSort) {
                    case Song.SortMethod.BPM:
                        // The BPM is truncated, so a MaxBpm of 127.9 shows as "127".
                        Catagory.text = ((int)song.MaxBpm).ToString();
                        break;

                    case Song.SortMethod.Title:
                        // Only the first character of Title2 is shown, upper-cased the same way in
                        // every culture.
                        Catagory.text = Char.ToUpperInvariant(song.Title2[0]).ToString();
                        break;

                    case Song.SortMethod.Artist:
                        Catagory.text = Char.ToUpperInvariant(song.Artist2[0]).ToString();
                        break;

                    case Song.SortMethod.Genre:
                        Catagory.text = song.Genre2;
                        break;

                    case Song.SortMethod.Date:
                        // Shows the month name and year, with English month names whatever the
                        // user's locale.
                        Catagory.text = song.ReleaseDate.ToString("MMMM", System.Globalization.CultureInfo.InvariantCulture) + " " + song.ReleaseDate.Year.ToString();
                        break;

                    case Song.SortMethod.Difficulty:
                        // Shows the clear count of the chart at the user's preferred difficulty,
                        // not a difficulty rating.
                        Catagory.text = song.GetChart(SubSystem<UserAccountMgr>.Instance.PreferredDifficulty).ClearCount.ToString();
                        break;

                    case Song.SortMethod.Popularity:
                        // PopularityRank is treated as zero-based: rank 0 becomes 1 before it is
                        // passed to Ordinal.
                        int popularityIndex = (int)song.PopularityRank + 1;
                        Catagory.text = StringHelper.Ordinal(popularityIndex);
                        break;
                }
            }
        }
        
        // The slider moves even when Catagory is missing or the song is null.
        UpdateSliderValue();
    }

    private void OnRebuilt() {
        if (ScrollBar.NotNull()) {
            ItemList<Song, SongSelect.LstSongCoverItm> lstCovers = State<SongSelect>.Instance.LstCovers;

            // One slider step per cover, which is what OnSliderChanged and UpdateSliderValue use
            // to convert between index and value.
            ScrollBar.numberOfSteps = lstCovers.Count;
            UpdateSliderValue();

            SortedBy.text = State<SongSelect>.Instance.LblSortMethod.text;
        }
    }

    private void UpdateSliderValue() {
        if (ScrollBar.NotNull()) {
            ItemList<Song, SongSelect.LstSongCoverItm> lstCovers = State<SongSelect>.Instance.LstCovers;

            int selectedIndex = Mathf.Clamp(lstCovers.SelectedIndex, 0, lstCovers.Count - 1);
            // This is the inverse of OnSliderChanged: index 2 with 5 steps gives 2/4 = 0.5.
            ScrollBar.value = ScrollBar.numberOfSteps > 1 ? (float)selectedIndex / (float)(ScrollBar.numberOfSteps - 1) : 0f;
        }
    }
}
