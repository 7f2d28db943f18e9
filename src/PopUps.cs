using UnityEngine;

/// <summary>
/// Builds one-button OK pop-ups over the rest of the GUI.
/// </summary>
public static class PopUps
{
    /// Crea un popup amb un sol butó de "Ok" assegurant-se de que es posa al damunt de tot del gui.
    public static void CreatePopUpOK(string message)
    {
        SGController sgController = (SGController)GameObject.FindObjectOfType(typeof(SGController));
        SGButton popUp = SGUtils.CreateSGObject<SGButton>("PopUp_Ok", "Prefabs/GUI/popups/OkPopUp");

        SGImage background = popUp.FindChild<SGImage>("0_box_ContentBox");
        SGLabel msg = background.FindChild<SGLabel>("0_label_Text");

        msg.SetText(message);
        // The label is initialised first so its size is known before the box is sized around it
        // with 30 px on each side.
        msg.Init();
        background.SetSize(msg.guiSize + new Vector2(60, 60));

        popUp.gameObject.transform.parent = sgController.transform;
        // Three layers below the top of the controller, so it draws above normal GUI.
        popUp.properties.priority = sgController.layers - 3;
        popUp.properties.layersOnParent = sgController.layers - 3;

        popUp.Init();

        popUp.OnClickAction = (eventDown, eventUp) =>
        {
            // Clears its own handler before destroying so a second click cannot run it again.
            popUp.OnClickAction = null;
            GameObject.Destroy(popUp.gameObject);
        };

        popUp.UpdateChildrenHierarchy();
    }
}
