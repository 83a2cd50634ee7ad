/*
 * Error screen shown when a code submission fails. Its only action closes it and reloads
 * SerialCodeMenu, whose OnOpenUI disables the send button again.
 */
using UnityEngine;
using System.Collections;

public class SerialCodeErrorMenu : UIBase
{
    public override IEnumerator OnOpenUI()
    {
        base.OnOpenUI();
        this.InitMenu();
        
        this.Initialized = true;
        
        yield break;
    }

    // Use this for initialization
    protected override void Start ()
    {
        base.Start();
    }
	
	// Update is called once per frame
	protected override void Update () {
	}

    private void InitMenu()
    {
    }

    public void OnClickedBackButton()
    {
        UIManager.CloseOverlay("Overlay");
        UIManager.LoadOverlay("SerialCodeMenu", "Overlay");
    }

}
