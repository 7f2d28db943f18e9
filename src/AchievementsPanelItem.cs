using UnityEngine;

/// <summary>
/// One row of the achievements panel: its own image shows the lock state, with the
/// achievement's icon, name, description and up to three stars.
/// </summary>
public class AchievementsPanelItem : SGImage
{
	public SGImage typeImage;
	public SGLabel nameLabel;
	public SGLabel descriptionLabel;
	public SGImage[] starsImages;
}
