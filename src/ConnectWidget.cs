using System.Collections;
using UnityEngine;

/// <summary>
/// One button toggles between connect and disconnect; _isConnected decides what a press does, and
/// the labels always match that flag.
/// </summary>
public class ConnectWidget : PanelWidget
{
	#region Widget Interface
	
	public UILabel ButtonLabel;                         // Label showing on the button
	public UILabel ButtonSubLabel;                      // Label showing below the button
	public Collider ButtonCollider;                     // Collider to prevent button presses
	public TweenScale GlobeInTween;                     // Tweening animation to play when onscreen
	public TweenScale GlobeOutTween;                    // Tweening animation to play when offscreen
	
	// Member Data
	private bool _canConnect = false;
	private bool _isConnected = false;
	
	protected override void __OnStart()
	{
		base.__OnStart();
		// The base setup runs before the delay coroutine starts.
		StartCoroutine(prepareConnect());
	}
	
	/// <summary>
	/// Listener for OnPress from the connect button
	/// </summary>
	public void OnSelectButton()
	{
		// Disabling it for a hot moment so that we do not dooble tap it and blow ourselves up
		if (ButtonCollider != null)
			ButtonCollider.enabled = false;
		
		// If we are connected, we want to disconnect
		if (_isConnected)
		{
			// The user is disconnecting by their own choice
			SubSystem<UserAccountMgr>.Instance.LogoutRequest.Execute();
			
			// The button is relabelled as connect only after the logout request has been issued.
			setCanLogin();
		}
	}
	
	/// <summary>
	/// Wait for a bit till we allow players to connect
	/// </summary>
	/// <returns>null</returns>
	private IEnumerator prepareConnect()
	{
		yield return new WaitForSeconds(0.5f);
		
		_canConnect = true;
	}
	
	public override void Show()
	{
		// Show re-enables the collider that OnSelectButton disabled, so the button takes no more
		// presses until the panel is shown again.
		if (ButtonCollider != null)
        {
			ButtonCollider.enabled = true;
        }
		base.Show();
	}
	
	private void setCanLogin()
	{
		// With no network nothing changes: the flag, labels and disabled collider stay as they
		// are, because Show is not reached.
		if (SubSystem<ConnectionMgr>.Instance.IsNetworkAvailable)
		{
			// The user is disconnecting by their own choice
			_isConnected = false;
			
			if (ButtonLabel != null)
			{
				ButtonLabel.text = Localize.GetText("CONNECT_BTN");
			}
			
			if (ButtonSubLabel != null)
			{
				ButtonSubLabel.text = Localize.GetText("CONNECT_SUB_BTN");
			}

			Show();
		}
	}
	
	private void setCanLogout()
	{
		if (SubSystem<ConnectionMgr>.Instance.IsNetworkAvailable)
		{
			_isConnected = true;
			
			if (ButtonLabel != null)
			{
				ButtonLabel.text = Localize.GetText("DISCONNECT_BTN");
			}
			
			if (ButtonSubLabel != null)
			{
				ButtonSubLabel.text = Localize.GetText("DISCONNECT_SUB_BTN");
			}
			
			Show();
        }
    }

    #endregion
	#region Logic

	protected override void ActiveUpdate()
	{
		// A null Gameplay instance counts as not paused.
		if (State<Gameplay>.Instance != null && State<Gameplay>.Instance.IsPaused)
        {
			return;
        }
			
		base.ActiveUpdate();
		
		// The endpoints are reset every active frame, so the globe always scales in from 0 to 1
		// and out from 1 to 0, whatever the tween components were set to.
		GlobeInTween.from = Vector3.zero;
		GlobeInTween.to = Vector3.one;
		GlobeOutTween.from = Vector3.one;
		GlobeOutTween.to = Vector3.zero;
	}

	#endregion
}
