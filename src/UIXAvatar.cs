/*
 * Keeps a texture showing the user account's avatar, checked on every ActiveUpdate. It reassigns
 * only when the avatar changes, and uses the default avatar while none is set.
 */
using UnityEngine;

public class UIXAvatar : UIXBehavior {
  public UITexture AvatarTexture;

  private Texture2D m_TexReference;

  protected override void ActiveUpdate() {
    base.ActiveUpdate();
    Refresh();
  }

  public void Refresh() {
    if (m_TexReference != SubSystem<UserAccountMgr>.Instance.Avatar) {
      m_TexReference = SubSystem<UserAccountMgr>.Instance.Avatar;
      AvatarTexture.mainTexture = m_TexReference;
    }
    else if (m_TexReference == null) {
      AvatarTexture.mainTexture = SubSystem<UserAccountMgr>.Instance.DefaultAvatar;
    }
  }
}
