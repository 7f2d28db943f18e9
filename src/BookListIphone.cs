/*
 * Shows the dark book's category lists in the layout picked for wider screens. LoadList fades the
 * cover in. Behind it, the category's scroll and title are shown, items are created on the first
 * visit and refreshed from the GameController table, then the menu is hidden and the cover fades
 * out. Item details open in a BookItemPanel created in Init. Opening and closing it each happen
 * behind the cover, with the title and scroll parents deactivated while the panel is up.
 * SetController must come before LoadList, the back button or any item click.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Class that controls the behaviour of the list of objects in the dark book
/// </summary>
public class BookListIPhone : BookList
{
    /// <summary>
    /// bookItemPanelPrefab is cloned once in Init for the detail panel; bookItemPrefab is one box
    /// that holds two items.
    /// </summary>
    public GameObject bookItemPanelPrefab;
    public GameObject bookItemPrefab;

    /// <summary>
    /// One title and one scroll per category. HideList hides all twelve, and LoadList then shows a
    /// single pair.
    /// </summary>
    public SGImage titleEnemies;
    public SGImage titleStrategic;
    public SGImage titlePotions;
    public SGImage titleArrows;
    public SGImage titleBracers;
    public SGImage titleBows;

    public SGScroll scrollEnemies;
    public SGScroll scrollStrategic;
    public SGScroll scrollPotions;
    public SGScroll scrollArrows;
    public SGScroll scrollBracers;
    public SGScroll scrollBows;

    /// <summary>
    /// Parents of the titles and of the scrolls. An item click deactivates both while the detail
    /// panel is open, and its close action reactivates them.
    /// </summary>
    public Transform tScrollParent;
    public Transform tTitleParent;

    public SGButton backButton;

    /// <summary>
    /// This stores the actual visible scroll to use it inside of anonymous functions of this class.
    /// </summary>
    private SGScroll selectedScroll;

    /// <summary>
    /// Category of the open list. The item click handlers read it when they run, to choose the
    /// message for an unavailable item.
    /// </summary>
    private BookControllerGUI.List listType;

	/// <summary>
	/// Set by SetController and used by every cover transition in this class.
	/// </summary>
	protected BookControllerGUI bookController;

    /// <summary>
    /// This shows the info of one item.
    /// </summary>
    private BookItemPanel bookItemPanel;

    void Awake()
    {
        useGUILayout = false;
    }

    /// <summary>
    /// This method initializes the object.
    /// </summary>
    public override void Init()
    {
        // The properties.initialized guard means the detail panel is created and the back handler
        // is set only once.
        if (!properties.initialized)
        {
            // The back button waits until the cover has faded in, then hides this list, shows the
            // menu and fades the cover out.
            backButton.OnClickAction = (eventDown, eventUp) =>
                                                                                                    {
                                                                                                        SoundPool.PlaySound("GUI_BackDarkBook", SoundPool.SoundType.GUI);
                                                                                                        bookController.ShowCover(()=>{
                                                                                                            Hide();
                                                                                                            bookController.ShowMenus();
                                                                                                            bookController.HideCover(null);
                                                                                                        });
                                                                                                    };
            // The detail panel is parented under this list, so it is moved, shown and hidden as
            // part of the list's hierarchy.
            bookItemPanel = SGUtils.CreateSGObject<BookItemPanel>("2_box_Element", bookItemPanelPrefab);
            bookItemPanel.transform.parent = transform;

            base.Init();
        }
    }

	/// <summary>
	/// Loads all the items for the selected type in the scroll
	/// </summary>
    public override void LoadList(BookControllerGUI.List state)
    {
		// The title and tables are locals captured by the callback, while selectedScroll is a
		// field; all three are assigned only once the cover has faded in.
		SGImage selectedTitle = null;
		SortedDictionary<GameObject, object>[] selectedTables = null;

		// Stored in a field so that the callback and the item handlers created later both read
		// this category.
		this.listType = state;
		bookController.ShowCover(()=>{
			switch (listType)
			{
				case BookControllerGUI.List.ENEMIES:
					selectedScroll = scrollEnemies;
					selectedTitle = titleEnemies;
					selectedTables = new SortedDictionary<GameObject, object>[]{GameController.GetInstance().GetDarkBookEnemies()};
					break;
				case BookControllerGUI.List.ARROWS:
					selectedScroll = scrollArrows;
					selectedTitle = titleArrows;
					selectedTables = new SortedDictionary<GameObject, object>[]{GameController.GetInstance().GetDarkBookArrows()};
					break;
				case BookControllerGUI.List.BOWS:
					selectedScroll = scrollBows;
					selectedTitle = titleBows;
					selectedTables = new SortedDictionary<GameObject, object>[]{GameController.GetInstance().GetDarkBookBows()};
					break;
				case BookControllerGUI.List.BRACERS:
					selectedScroll = scrollBracers;
					selectedTitle = titleBracers;
					selectedTables = new SortedDictionary<GameObject, object>[]{GameController.GetInstance().GetDarkBookBracer()};
					break;
				case BookControllerGUI.List.POTIONS:
					selectedScroll = scrollPotions;
					selectedTitle = titlePotions;
					selectedTables = new SortedDictionary<GameObject, object>[]{GameController.GetInstance().GetPotions()};
					break;
				case BookControllerGUI.List.STRATEGIC:
					selectedScroll = scrollStrategic;
					selectedTitle = titleStrategic;
					selectedTables = new SortedDictionary<GameObject, object>[]{GameController.GetInstance().GetDarkBookBaseElements()};
					break;
				default:
					break;
			}

			// After these calls only the chosen scroll and title are visible, and the detail panel
			// is hidden.
			Show();
			HideList();
			bookItemPanel.Hide();
			selectedScroll.Show();
			selectedTitle.Show();
			
			// Items are built only while the scroll has no children, so they come from the table's
			// keys on the first visit and are reused after that.
			if (selectedScroll.FindChildrens(true).Length == 0)
			{
				CreateItemsList(selectedTables, selectedScroll);
			}

			// For every category but potions, the table's bool values set each item's state; each
			// potion item is passed true.
			if (state != BookControllerGUI.List.POTIONS)
			{
				reloadList(selectedTables, selectedScroll);
			}
			else
			{
				foreach (ItemBook itemBook in scrollPotions.FindChildrensInHierarchy<ItemBook>(true))
				{
					itemBook.UpdateItem(true);
				}
			}
			// Scroll metrics are recomputed after the items change, and the scroll position is
			// reset before the cover fades out.
			selectedScroll.UpdateScrollList();
			selectedScroll.ResetScrollPosition();
			
            bookController.HideMenus();
            bookController.HideCover(null);
		});
    }

    public override void SetController(BookControllerGUI bc)
    {
        bookController = bc;
    }

    /// <summary>
    /// This method fill the scrolls with the items taken from the received tables
    /// </summary>
    /// <param name="tables">Tables.</param>
    /// <param name="scroll">Scroll.</param>
    public void reloadList(SortedDictionary<GameObject, object>[] tables, SGScroll scroll)
    {
        // An item whose object is null, or absent from a table, keeps its state, and each value
        // found is cast to bool. Example: {A: true, B: false} calls UpdateItem(true) on A's item
        // and UpdateItem(false) on B's.
        ItemBook[] items = scroll.FindChildrensInHierarchy<ItemBook>(true);
		foreach (SortedDictionary<GameObject, object> table in tables)
        {
			foreach (ItemBook item in items)
            {
				if (item.itemObject != null && table.ContainsKey(item.itemObject))
                {
					if ((bool)table[item.itemObject])
                    {
                        item.UpdateItem(true);
                    }
					else
                    {
                        item.UpdateItem(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Creates the items for the selected items table
    /// </summary>
    private void CreateItemsList(SortedDictionary<GameObject, object>[] tables, SGScroll scroll)
    {
        // Two items share one box. Keys at even positions (id 0, 2, 4…) create a box named from id
        // and fill slot 0_item_Item; odd ones fill slot 1_item_Item and clear actualItemBook. The
        // pairing carries on across tables. Example: three keys give two boxes, and the second has
        // only slot 0 filled.
        SGObject actualItemBook = null;
        int id = 0;
		foreach (SortedDictionary<GameObject, object> table in tables)
        {
            foreach (GameObject item in table.Keys)
            {
                ItemBook auxItemBook = null;

                if (actualItemBook == null)
                {
                    SGImage itemBook = (SGUtils.CreateSGObject<SGImage>(Utils.GetStringID(id) + "_item_ItemBox", bookItemPrefab));
                    itemBook.transform.parent = scroll.transform;
                    itemBook.Init();
                    auxItemBook = itemBook.FindChild<ItemBook>("0_item_Item");
                    actualItemBook = itemBook;
                }
                else
                {
                    auxItemBook = actualItemBook.FindChild<ItemBook>("1_item_Item");
                    actualItemBook = null;
                }

                auxItemBook.SetItem(item);

                // auxItemBook is declared inside the loop, so each handler captures its own item.
                // An available item opens the detail panel behind the cover; an unavailable one
                // shows a message chosen by listType at click time.
                auxItemBook.OnClickAction = (eventDown, eventUp) =>
                                            {
                                                if (auxItemBook.GetItemObject() != null)
                                                {
                                                    SoundPool.PlaySound("GUI_DarkBookClick", SoundPool.SoundType.GUI);
                                                    if (auxItemBook.IsAvaible())
                                                    {
                                                        bookController.ShowCover(()=>{
                                                            // With the cover fully in, the titles and scrolls
                                                            // are deactivated before the panel is filled, so
                                                            // they never show behind it.
                                                            tTitleParent.gameObject.SetActive(false);
                                                            tScrollParent.gameObject.SetActive(false);
                                                            // The action handed to the panel turns its 3D view
                                                            // off, fades the cover in, reactivates the titles
                                                            // and scrolls, hides the panel and fades the cover
                                                            // out.
                                                            bookItemPanel.ShowItemPanel(auxItemBook.itemObject, () => {
                                                                bookItemPanel.Set3DObjectActive(false);
                                                                bookController.ShowCover(()=>{
                                                                    tTitleParent.gameObject.SetActive(true);
                                                                    tScrollParent.gameObject.SetActive(true);
                                                                    bookItemPanel.Hide();
                                                                    bookController.HideCover(null);
                                                                });
                                                            }, false);
                                                            // The panel's 3D view is turned on only when the
                                                            // cover has finished fading out.
                                                            bookController.HideCover(()=>{
                                                                bookItemPanel.Set3DObjectActive(true);
                                                            });
                                                        });
                                                    }
                                                    else
                                                    {
                                                        // Enemies get a single message, and other items a
                                                        // message built from two localized texts.
                                                        if (listType == BookControllerGUI.List.ENEMIES)
                                                        {
                                                            ScreenControllerGUI.GetInstance().ShowMessagePanel(null, Lang.getText("BOOKCONTROLLER_MESSAGE_NOENEMY"));
                                                        }
                                                        else
                                                        {
                                                            ScreenControllerGUI.GetInstance().ShowMessagePanel(null, Lang.getText("BOOKCONTROLLER_MESSAGE_NOITEM1"), Lang.getText("BOOKCONTROLLER_MESSAGE_NOITEM2"));
                                                        }
                                                    }
                                                }
                                            };

                id++;
            }
        }
    }

    /// <summary>
    /// Hides the lsit
    /// </summary>
    private void HideList()
    {
        // Hides every category title and scroll; LoadList then shows only the selected pair.
        titleEnemies.Hide();
        titleStrategic.Hide();
        titlePotions.Hide();
        titleArrows.Hide();
        titleBracers.Hide();
        titleBows.Hide();

        scrollEnemies.Hide();
        scrollStrategic.Hide();
        scrollPotions.Hide();
        scrollArrows.Hide();
        scrollBracers.Hide();
        scrollBows.Hide();
    }
}
