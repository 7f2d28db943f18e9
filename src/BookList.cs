using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Class that controls the behaviour of the list of objects in the dark book
/// </summary>
public class BookList : SGButton
{
	/// <summary>
	/// Turns off OnGUI layout, the same as the other GUI objects.
	/// </summary>
	void Awake()
	{
		useGUILayout = false;
	}

    /// <summary>
    /// Loads all items for the selected list
    /// </summary>
	virtual public void LoadList(BookControllerGUI.List state){}

    /// <summary>
    /// Sets the BookController parent
    /// </summary>
    virtual public void SetController(BookControllerGUI bc){}
}
