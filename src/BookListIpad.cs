/*
 * Shows the dark book's category lists in the layout picked for screens of lower aspect ratio.
 * LoadList, started from the controller's menu, fades the cover in. In the cover's end callback it
 * picks the scroll, title and GameController table for the category, fills the scroll with item
 * boxes on the first visit, refreshes each item's state, hides the menu and fades the cover out.
 * Clicking an available item fills the detail panel with localized text and puts a 3D model in a
 * separately instantiated box. The back button hides the list behind the cover and shows the menu
 * again. SetController must be called before LoadList or the back button, since both use the
 * controller.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

/// <summary>
/// Class that controls the behaviour of the list of objects in the dark book
/// </summary>
public class BookListIpad : BookList
{
	/// <summary>
	/// bookElement3DBoxPrefab is cloned once in Init into bookElement3DBox, which holds the model
	/// of the selected item; bookItemPrefab is one box that holds two items.
	/// </summary>
	public GameObject bookElement3DBoxPrefab;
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
	/// Detail panel with the selected item's name and description, filled by ShowItemPanel.
	/// </summary>
	public SGImage bookElement;
	public SGLabel bookElementName;
	public SGLabel bookElementDescriptionContent;
	public SGScroll bookElementDescriptionScroll;
	
	public SGButton backButton;

	private BookControllerGUI bookController;

	/// <summary>
	/// Instantiated with no parent, so it sits outside this panel's hierarchy, and
	/// Set3DObjectActive switches it on and off on its own.
	/// </summary>
	[NonSerialized] public GameObject bookElement3DBox;

    /// <summary>
    /// Model currently shown in the box. ShowItemPanel destroys it before fetching the next one, so
    /// this field never keeps more than one model.
    /// </summary>
    [NonSerialized]
    public GameObject goBookModelShow;

    [NonSerialized]
	public GameObject lastSelectedObject;

	/// <summary>
	/// This stores the actual state to use it inside of anonymous functions of this class.
	/// </summary>
	private BookControllerGUI.List listType;

	void Awake()
	{
		useGUILayout = false;
	}

    /// <summary>
    /// This method initializes the object.
    /// </summary>
    public override void Init()
    {
        // The properties.initialized guard means the 3D box is cloned and the back handler is set
        // only once.
        if (!properties.initialized)
        {
            // The detail panel's object is made active here; LoadList later hides it with Hide
            // whenever a category opens.
            bookElement.gameObject.SetActive(true);
			bookElement3DBox = (GameObject)Instantiate(bookElement3DBoxPrefab);
			
			// The back button turns the 3D box off at once. Once the cover has faded in, it hides
			// this list, shows the menu and fades the cover out, so the swap happens behind the
			// cover.
			backButton.OnClickAction = (eventDown, eventUp) =>
                                                                                                    {
																										Set3DObjectActive(false);
                                                                                                        SoundPool.PlaySound("GUI_BackDarkBook", SoundPool.SoundType.GUI);
                                                                                                        bookController.ShowCover(()=>{
                                                                                                            Hide();
                                                                                                            bookController.ShowMenus();
                                                                                                            bookController.HideCover(null);
                                                                                                        });
                                                                                                    };
            base.Init();
			// The 3D box starts inactive; within this class only ShowItemPanel turns it on.
			Set3DObjectActive(false);
        }
    }

	/// <summary>
	/// Loads all the items for the selected type in the scroll
	/// </summary>
    public override void LoadList(BookControllerGUI.List state)
    {
		// These locals are captured by the callback below and assigned inside it, because the
		// content change has to wait until the cover has fully faded in.
		SGScroll selectedScroll = null;
		SGImage selectedTitle = null;
		SortedDictionary<GameObject, object>[] selectedTables = null;

		// Stored in a field so the item click handlers, created on the first visit, read the
		// category that is open when they are clicked.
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

			// Shows this panel, then hides every title and scroll and the detail panel, so after
			// the next lines only the chosen pair is visible.
			Show();
			HideList();
			bookElement.Hide();
			// The chosen scroll's object is set active before it is shown.
			selectedScroll.gameObject.SetActive(true);
			selectedScroll.Show();
			selectedTitle.Show();
			
			// Items are built only while the scroll has no children. The first visit creates them
			// from the table's keys at that moment, and later visits reuse them.
			if (selectedScroll.FindChildrens(true).Length == 0)
			{
				CreateItemsList(selectedTables, selectedScroll);
			}

			// For every category but potions, the table's values decide each item's state; each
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
			// reset.
			selectedScroll.UpdateScrollList();
			selectedScroll.ResetScrollPosition();
			
            // Hiding the menu and fading the cover out come last, after the list is ready.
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
		// Items are collected once and checked against each table. An item whose object is null,
		// or absent from a table, keeps its state. Each value found is cast to bool, so tables
		// must hold bools. Example: {A: true, B: false} calls UpdateItem(true) on A's item and
		// UpdateItem(false) on B's.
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
		// Two items share one box, and actualItemBook holds a box whose second slot is still free.
		// Keys at even positions (id 0, 2, 4…) create a box named from id and fill slot
		// 0_item_Item; odd ones fill slot 1_item_Item and clear actualItemBook. The pairing
		// carries on across tables. Example: five keys give three boxes, and the last has only
		// slot 0 filled.
		SGObject actualItemBook = null;
		int id = 0;
		foreach (SortedDictionary<GameObject, object> table in tables)
		{
			foreach (GameObject item in table.Keys)
            {
				ItemBook auxItemBook;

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
                // A click first hides the detail panel and the 3D box. An available item is then
                // shown; otherwise a message is picked by listType as read at click time.
                auxItemBook.OnClickAction = (eventDown, eventUp) =>
                                            {
                                                if (auxItemBook.GetItemObject() != null)
                                                {
                                                    SoundPool.PlaySound("GUI_DarkBookClick", SoundPool.SoundType.GUI);
													bookElement.Hide();
													Set3DObjectActive(false);
                                                    if (auxItemBook.IsAvaible())
                                                    {
														ShowItemPanel(auxItemBook.GetItemObject());
														bookElement.Show();
                                                    }
                                                    else
                                                    {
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
	/// Sets the data and the element to show in the item panel
	/// </summary>
	/// <param name="item">Item.</param>
	public void ShowItemPanel(GameObject item)
	{
		// The item must carry an ObjectGuiInfo; its name and description fields are keys passed
		// through Lang.getText.
		bookElement.Show();
		ObjectGuiInfo objectGuiInfo = item.GetComponent<ObjectGuiInfo>();
		bookElementName.SetText(Lang.getText(objectGuiInfo.objectName));
		bookElementDescriptionContent.SetText(Lang.getText(objectGuiInfo.objectDescription));
		bookElementDescriptionScroll.ResetScrollPosition();
		bookElementDescriptionScroll.UpdateScrollList();
		// The previous model is destroyed before VisorElement3D is asked for a new one. If
		// GetModel returns null, the box is still activated, with no model in it.
		if(goBookModelShow != null)
		{
			Destroy(goBookModelShow);
		}
		goBookModelShow = bookElement3DBox.GetComponent<VisorElement3D>().GetModel(item);
		
		if(goBookModelShow != null)
		{
            // The model gets a MoveObject component and is parented under the box, so it is shown
            // and hidden together with the box.
            goBookModelShow.AddComponent<MoveObject>();
			goBookModelShow.transform.parent = bookElement3DBox.transform;
			// Half a turn, so the model faces the camera.
			goBookModelShow.transform.Rotate(Vector3.up, 180f);
		}
		bookElement3DBox.SetActive(true);
	}

	/// <summary>
	/// Sets true or false the active property of the 3D camera
	/// </summary>
	/// <param name="activeCamera">If set to <c>true</c> active camera.</param>
	public void Set3DObjectActive(bool activeCamera)
	{
		// The null check covers calls made before Init has cloned the box.
		if (bookElement3DBox!=null)
		{
			bookElement3DBox.SetActive(activeCamera);
		}
	}

	/// <summary>
	/// Sets the back face culling of the object
	/// </summary>
	/// <param name="obj">Object.</param>
	private void SetBackFaceCulling(GameObject obj)
	{
		if (obj.renderer != null)
		{
			obj.renderer.material.shader = Shader.Find("Custom/BackFaceCulling");
		}
		foreach (MeshRenderer renderer in obj.GetComponentsInChildren<MeshRenderer>())
		{
			renderer.material.shader = Shader.Find("Custom/BackFaceCulling");
		}
		foreach (SkinnedMeshRenderer renderer in obj.GetComponentsInChildren<SkinnedMeshRenderer>())
		{
			renderer.material.shader = Shader.Find("Custom/BackFaceCulling");
		}
	}

	/// <summary>
	/// Hides the lsit
	/// </summary>
	private void HideList()
	{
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
