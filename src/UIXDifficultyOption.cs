/*
 * Drives one difficulty choice in a list. Refresh stores the lock flag, fills the title and level,
 * shows the lock icon and dims the icons and title to alpha 0.3 when locked. It also disables the
 * collider, so a locked option cannot be clicked. UpdateSelection reuses the stored lock flag, so
 * Refresh should run first. Bind forwards toggle clicks to a linked Btn.
 */
using UnityEngine;

/// <summary>
/// Provides the logic for the song difficulty options
/// </summary>
public class UIXDifficultyOption : MonoBehaviour {

	public UIToggle SelectToggle;
	public UILabel TitleLabel;
	public UILabel LevelLabel;
	public UISprite LockIcon;
	public UISprite DifficultyIcon;
	public UISprite ShieldIcon;
	public UISprite GlassIcon;
	
	protected bool isLocked = false;
	
	private Btn 	   _LinkedBtn;	
	
	public void Refresh(string title, uint level, bool bLocked)
	{
		isLocked = bLocked;
		
		if(TitleLabel.NotNull())
		{		
			// A null title leaves the previous text in place.
			if(title.NotNull())
			{
				TitleLabel.text = title;
			}
		}
		
		if(LevelLabel.NotNull())
		{
			LevelLabel.text = level.ToString();	
			
			LevelLabel.enabled = !isLocked;		
		}
		
		if(LockIcon.NotNull())
		{
			LockIcon.enabled = isLocked;				
		}
		
		Color titleLabelColor = Color.white;
		
		if(TitleLabel.NotNull())
			titleLabelColor = TitleLabel.color;
		
		
		// These three sprites are used without NotNull checks, so they must be assigned.
		Color difficultyIconColor = DifficultyIcon.color;
		Color shieldIconColor = ShieldIcon.color;
		Color glassIconColor = GlassIcon.color;
		
		float alpha = isLocked ? 0.3f : 1.0f;
		
		difficultyIconColor.a = alpha;
		glassIconColor.a = shieldIconColor.a = alpha;
		
		if(TitleLabel.NotNull())
			titleLabelColor.a = isLocked ? 0.3f : 1.0f;

		if(TitleLabel.NotNull())
			TitleLabel.color = titleLabelColor;
		
		DifficultyIcon.color = difficultyIconColor;
		
		ShieldIcon.color = shieldIconColor;
		
		GlassIcon.color= glassIconColor;
		
		base.gameObject.collider.enabled = !isLocked;
		
	}
	
	public void UpdateSelection(bool bSelected)
	{		
		
		if(LevelLabel.NotNull())
		{
			if(LevelLabel.enabled == isLocked)		
			{				
				LevelLabel.enabled = !isLocked;		
			}
		}
		
		if(LockIcon.NotNull())
		{			
			if(LockIcon.enabled != isLocked)
				LockIcon.enabled = isLocked ;						
		}

		// This only ever selects. Sending OnClick imitates a real click, so the toggle's own click
		// listeners run, including the one added by Bind.
		if(bSelected )
		{
			if(SelectToggle.value != bSelected )
			{				
				SelectToggle.gameObject.SendMessage("OnClick");
			}
		}
	}
	
	public void Bind(Btn linkedBtn)
	{
		_LinkedBtn = linkedBtn;

		if(_LinkedBtn != null)
		{
			if(SelectToggle != null)
			{
				// Each Bind call adds another listener.
				UIEventListener.Get(SelectToggle.gameObject).onClick += (GameObject go ) => 
				{ 
					_LinkedBtn.Press();
				};
			}
		}
	}
}
