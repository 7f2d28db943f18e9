/*
 * A panel whose Twitter and Facebook buttons, when assigned, open the URLs in httpTwitter and
 * httpFacebook with Application.OpenURL.
 */
using UnityEngine;

public class MarketingMenuGUI : SGImage
{
    public string httpTwitter;
    public string httpFacebook;

    public SGButton twitterButton;
    public SGButton facebookButton;

    private void Awake()
    {
        useGUILayout = false;
    }

    public override void Init()
    {
        base.Init();
        // Unassigned buttons are skipped, so either button can be left out.
        if (twitterButton != null)
        {
            twitterButton.OnClickAction = (sgEvent, args) =>
            {
                Application.OpenURL(this.httpTwitter);
            };
        }
        if (facebookButton != null)
        {
            facebookButton.OnClickAction = (sgEvent, args) =>
            {
                Application.OpenURL(this.httpFacebook);
            };
        }
    }
}
