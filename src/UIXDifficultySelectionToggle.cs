using UnityEngine;

/// <summary>
/// This toggle shows lock, clear count and fill sprites for one Difficulty of the current song.
/// </summary>
public class UIXDifficultySelectionToggle : UIXLabeledToggle
{
	// The Difficulty that this toggle (Button) represents
	public Song.Difficulty Difficulty;
	
	// The label for the level caption above the toggle's label
	public UILabel LevelLbl;
	
	public UISprite LockSprite;
	
	public UISprite ShieldSprite;
	
	// The sprites that represent the levels the player has achieved
	public UISprite[] LevelFill;
	
	// Represents if the selected chart is available and the song list is not empty
	private bool m_bIsPlayed;
	
	// The clear count of the selected chart
	private uint m_LevelScore;
	
	private Chart m_Chart;

	// logic to be executed when the UIXWidget binding source updates   
	protected override void Sync()
	{   
		base.Sync();

		GameplayMgr gameplayMgr = SubSystem<GameplayMgr>.Instance;		
		if(gameplayMgr.Null()) 
            return;
		
		Song CurrentSong = gameplayMgr.CurrentSong;

		bool bGetChart = CurrentSong.NotNull();

		Chart chart = bGetChart ? CurrentSong.GetChart (Difficulty) : null;

		// Nothing is refreshed while the chart reference stays the same. A new ClearCount or
		// song-list state on the same chart does not show until the chart changes.
		if (m_Chart != chart)		
		{
			m_Chart = chart;

			if (m_Chart.NotNull()) 
			{
				// The chart counts as played if it is available and the current
				// song list is not empty
				m_bIsPlayed = m_Chart.IsAvailable && State<SongSelect>.Instance.SongListEmtpy == false;
				
				m_LevelScore = m_Chart.ClearCount;
			}  
			else 
			{
				m_bIsPlayed = false;
				
				m_LevelScore = 0;
			}
			
			// Here we inspect any and all bindings to see if they are here and if so set their states.
			if (LevelBS.NotNull())
			{				
				if(LevelLbl.NotNull ())
				{
					// Show the program's level if neccessary
					LevelLbl.text = m_bIsPlayed? m_Chart.ClearCount.ToString() : string.Empty;
				}
				
				if(LockSprite.NotNull ())
				{
					// Show the lock icon unless the chart has been played and the song list is not empty
					LockSprite.enabled = m_Chart.Null() || m_bIsPlayed==false || State<SongSelect>.Instance.SongListEmtpy == true;
				}
				
				if(ShieldSprite.NotNull ())
				{
					// Update the sheeld color
					ShieldSprite.color = gameplayMgr.GetDifficultyUIColor(Difficulty);
				}
				
				if(LevelFill.NotNull ())
				{					
					// Iterate each level fill sprite
					for(uint uiLevel = 1, uiSize = (uint)LevelFill.Length; uiLevel <= uiSize; uiLevel++)
					{
						UISprite levelFillSprite = LevelFill[uiLevel - 1];
						
						uint uiScore = (m_Chart.NotNull () && m_bIsPlayed && State<SongSelect>.Instance.SongListEmtpy == false)? m_LevelScore : 0;
						
						// Show only those fills under the corresponding star count						
						levelFillSprite.enabled = uiLevel <= uiScore;
					}
				}
			}
		}
	}
}
