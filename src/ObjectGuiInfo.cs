using UnityEngine;

/// <summary>
/// How an item, tower, strategic object, enemy or potion shows in the menus, the shop, the book and
/// the prize panels: its icons for each state and the Lang keys of its texts. Set on the prefab.
/// </summary>
public class ObjectGuiInfo : MonoBehaviour {

	// Lang keys
	public string objectName;
	public string objectDescription;
	public string shopObjectName;
	public string shopObjectDescription;
	public string objectPrizeDescription;

	// In-game slots and menus
	public Texture2D gameIcon;
	public Texture2D gameIconPushed;
	public Texture2D gameIconDisabled;
	public Texture2D gameIconDisabledPushed;

	// Book
	public Texture2D bookIcon;
	public Texture2D bookIconPushed;
	public Texture2D bookIconDisabled;
	public Texture2D bookIconDisabledPushed;

	// Shop
	public Texture2D shopIcon;
	public Texture2D shopIconPushed;
	public Texture2D shopIconDisabled;

	// Equipment screen
	public Texture2D previewIcon;
	public Texture2D previewIconPushed;

	// Prize panels
	public Texture2D prizeIcon;

	void Awake()
	{
		useGUILayout = false;
	}
}
