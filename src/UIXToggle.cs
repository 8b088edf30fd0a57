/*
 * Mirrors a Toggle's val onto an NGUI toggle, on Bind and again every frame in Update, so changes
 * to the bound Toggle show without any event.
 */
using UnityEngine;

public class UIXToggle : UIXButton
{
    public UIToggle Toggle;

    private Toggle m_Toggle;



    /*** Methods ***/
    public void Bind(Toggle tgl)
    {
        if(tgl != null)
            base.Bind(tgl);

        // A null tgl skips the base binding but still clears m_Toggle, which stops Sync.
        m_Toggle = tgl;

        Sync();
    }
    
    private void Sync()
    {
        if(Toggle.Bound() == false)
            return;
        
        if(m_Toggle == null)
            return;

        Toggle.value = m_Toggle.val;
    }
    
    /*** Event Handlers ***/
    void Update()
    {
        Sync();
    }
}
