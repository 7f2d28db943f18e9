/*
 * Drives the dark book screen: Init builds, once, a list panel chosen by screen aspect ratio, a
 * menu whose six category buttons each play a page sound and ask the list to load one
 * BookControllerGUI.List category, and a cover image with fade-in and fade-out animations. The
 * list panels call back into ShowCover, HideCover, ShowMenus and HideMenus so that each swap of
 * content happens while the cover is up. Init must run before ShowMenus, HideMenus, ShowCover,
 * HideCover, UnloadAssets or Hide, since those use objects it creates. Show and Hide toggle the
 * root SGImage, and Hide also unloads the list's scroll assets.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Class that controls the behaviour of the dark book in the game, that is shown inside the window inn.
/// </summary>
public class BookControllerGUI : MonoBehaviour
{
	/// <summary>
	/// Prefabs cloned by Init; of the two list prefabs only one is used, chosen by aspect ratio.
	/// </summary>
	public GameObject bookMenuPrefab;
	public GameObject bookListIpadPrefab;
	public GameObject bookListIphonePrefab;
	public GameObject bookBackButtonPrefab;
	public GameObject bookCoverPrefab;

    /// <summary>
    /// The menu containing the item buttons
    /// </summary>
    private SGImage bookMenu;

    /// <summary>
    /// The screen in which the items will be shown
    /// </summary>
    private BookList bookList;

    /// <summary>
    /// The back button that will allow the player to go back to the main menu
    /// </summary>
    private SGButton backButton;

    /// <summary>
    /// If has been initialized
    /// </summary>
    private bool initialized = false;

    /// <summary>
    /// The cover of the book that will "open" the book
    /// </summary>
    private SGImage bookCover;

    /// <summary>
    /// The animation for hidding the cover
    /// </summary>
    private SGFadeAnimation hideAnimation;

    /// <summary>
    /// The animation for showning the cover
    /// </summary>
    private SGFadeAnimation showAnimation;

	/// <summary>
	/// Book categories. The menu buttons pass these to BookList.LoadList, which switches on them to
	/// pick a scroll, a title and a GameController table.
	/// </summary>
	public enum List
	{
		ENEMIES = 0,
		STRATEGIC = 1,
		POTIONS = 2,
		ARROWS = 3,
		BRACERS = 4,
		BOWS = 5
	};

    void Awake()
    {
		// Turns off Unity's OnGUI layout pass for this behaviour.
		useGUILayout = false;
    }

	/// <summary>
	/// This method initializes the object.
	/// </summary>
	public void Init() {
		// The guard means repeated calls neither duplicate the child objects nor reassign the
		// click handlers.
		if (!initialized) {
            // A ratio below 1.4, such as 1.33, picks the iPad list; 1.4 or above, such as 1.78,
            // picks the iPhone list.
            if (Device.aspectRatio() < 1.4f)
            {
                bookList = SGUtils.CreateSGObject<BookListIpad>("1_box_ListIpad", bookListIpadPrefab);
            }
            else
            {
                bookList = SGUtils.CreateSGObject<BookListIPhone>("1_box_List", bookListIphonePrefab);
            }
            // Parenting the list under this object and handing it the controller lets the list
            // call back into the cover and menu methods.
            bookList.transform.parent = transform;
            bookList.SetController(this);

            bookMenu = SGUtils.CreateSGObject<SGImage>("0_box_Menu", bookMenuPrefab);
            bookMenu.transform.parent = transform;
            // Each category button plays the page sound and hands its category to the list; the
            // list itself runs the cover animation and hides the menu once its content is ready.
            bookMenu.FindChild<SGButton>("0_button_Enemies").OnClickAction = (eventDown, eventUp) =>
                                                                            {
                                                                                SoundPool.PlaySound("GUI_Hoja",SoundPool.SoundType.GUI);
                                                                                bookList.LoadList(List.ENEMIES);
                                                                            };
            bookMenu.FindChild<SGButton>("1_button_Arrows").OnClickAction = (eventDown, eventUp) =>
                                                                            {
                                                                                SoundPool.PlaySound("GUI_Hoja",SoundPool.SoundType.GUI);
                                                                                bookList.LoadList(List.ARROWS);
                                                                            };
            bookMenu.FindChild<SGButton>("2_button_Towers").OnClickAction = (eventDown, eventUp) =>
                                                                            {
                                                                                SoundPool.PlaySound("GUI_Hoja",SoundPool.SoundType.GUI);
                                                                                bookList.LoadList(List.STRATEGIC);
                                                                            };
            bookMenu.FindChild<SGButton>("3_button_Bracers").OnClickAction = (eventDown, eventUp) =>
                                                                            {
                                                                                SoundPool.PlaySound("GUI_Hoja",SoundPool.SoundType.GUI);
                                                                                bookList.LoadList(List.BRACERS);
                                                                            };
            bookMenu.FindChild<SGButton>("4_button_Potions").OnClickAction = (eventDown, eventUp) =>
                                                                            {
                                                                                SoundPool.PlaySound("GUI_Hoja",SoundPool.SoundType.GUI);
                                                                                bookList.LoadList(List.POTIONS);
                                                                            };
            bookMenu.FindChild<SGButton>("5_button_Bows").OnClickAction = (eventDown, eventUp) =>
                                                                            {
                                                                                SoundPool.PlaySound("GUI_Hoja",SoundPool.SoundType.GUI);
                                                                                bookList.LoadList(List.BOWS);
                                                                            };

            // The cover is hidden with canShow false, and only ShowCover sets canShow true before
            // showing it.
            bookCover = SGUtils.CreateSGObject<SGImage>("1_image_Cover", bookCoverPrefab);
            bookCover.transform.parent = transform;
            bookCover.Hide();
            bookCover.properties.canShow = false;
            // The cover's fade animations named "show" and "hide". ShowCover and HideCover attach
            // a completion callback to them each time they run.
            showAnimation = (SGFadeAnimation)SGAnimation.GetAnimation(bookCover.gameObject,"show");
            hideAnimation = (SGFadeAnimation)SGAnimation.GetAnimation(bookCover.gameObject,"hide");

            // The back button returns to the main menu through the screen controller rather than
            // by hiding this object directly.
            bookMenu.FindChild<SGButton>("6_button_BackButton").OnClickAction = (eventDown, eventUp) =>
                                                                            {
                                                                                SoundPool.PlaySound("GUI_BackDarkBook",SoundPool.SoundType.GUI);
                                                                                ScreenControllerGUI.GetInstance().UpdateMenuState(ScreenControllerGUI.State.MAINMENU);
                                                                            };
			// This object's own SGImage is initialised only after all the children are built and
			// parented beneath it, and only then is the controller marked as initialized.
			GetComponent<SGImage>().Init();
			initialized = true;
		}
	}

	/// <summary>
	/// Hides the object and unload their assets
	/// </summary>
	public void Hide() {
        // Scroll assets are unloaded before the root is hidden; this needs Init to have run,
        // because bookList is created there.
        UnloadAssets();
        GetComponent<SGImage>().Hide();
	}

    /// <summary>
    /// This method shows the main objects.
    /// </summary>
    public void Show()
    {
        GetComponent<SGImage>().Show();
        // Before Init there is no bookList, so the check skips it; after Init every Show hides the
        // list panel, so a reopened book does not show the last category.
        if (initialized)
        {
            bookList.Hide();
        }
    }

	/// <summary>
	/// This method shows the menu
	/// </summary>
	public void ShowMenus() {
        bookMenu.Show();
	}

	/// <summary>
	/// This method hides the menu
	/// </summary>
	public void HideMenus() {
        bookMenu.Hide();
	}
    /// <summary>
    /// Sets canShow before Show, then fades the cover in. endAction runs when the fade ends, and
    /// the list panels use it to swap their content while the cover hides it.
    /// </summary>
    public void ShowCover(System.Action endAction){
        bookCover.properties.canShow = true;
        bookCover.Show();
        showAnimation.endAnimationAction = endAction;
        showAnimation.PrepareAnimation();
        showAnimation.PlayAnimation();
    }

    /// <summary>
    /// Fades the cover out and stores endAction as the completion callback; callers pass null when
    /// nothing has to follow. Unlike ShowCover, this does not change canShow.
    /// </summary>
    public void HideCover(System.Action endAction)
    {
        hideAnimation.endAnimationAction = endAction;
        hideAnimation.PrepareAnimation();
        hideAnimation.PlayAnimation();
    }

    /// <summary>
    /// This method unloads all assets
    /// </summary>
    public void UnloadAssets()
    {
        // Finds the SGScroll objects under the list panel and unloads the assets held in each
        // scroll's hierarchy.
        SGScroll[] scrolls = bookList.FindChildrensInHierarchy<SGScroll>(true);
        foreach (SGScroll scroll in scrolls)
        {
            scroll.UnloadAssetsInHyerarchy();
        }
    }
}
