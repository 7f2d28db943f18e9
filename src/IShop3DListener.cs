/// <summary>
/// Receives shop selections: a menu type, an item button, or a locked-item message.
/// </summary>
public interface IShop3DListener {

	void SetSelectedMenu(Shop.TYPE shopType);
	void SetSelectedItem(ShopSlotButton itemButton);
	void SetSelectedLockedItem(string message);

}
