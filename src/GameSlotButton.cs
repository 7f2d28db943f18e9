/*
 * Shows one item in a menu slot, drawing its icons from the item's ObjectGuiInfo and hiding the
 * slot when it is empty. Init finds the veil and special-type children once, then calls
 * UpdateSlot. SetItem, Clear and SetAvaible store their value but redraw only after
 * initialization, so before that the first redraw happens in Init.
 */
using UnityEngine;

public class GameSlotButton : SGButton
{
	public bool avaible = true;
	public bool useGameTextures = true;

	[System.NonSerialized]
	public GameObject slotItemObject;
	public SGImage specialType;
	private SGButton veiledImage;

	protected override void OnDestroy()
	{
		base.OnDestroy();
	
		veiledImage = null;
		
		slotItemObject = null;
		specialType = null;		
	}
	
    void Awake()
	{
		useGUILayout = false;
	}
	
	public override void Init()
	{
		if ( !properties.initialized )
		{
            // Child lookups run only on the first Init, and later calls go straight to the redraw.
            veiledImage = this.FindChild<SGButton>("0_image_VeiledImage");
            specialType = this.FindChild<SGImage>("2_image_SpecialTypeImage");
			
			base.Init();
		}
		
		UpdateSlot();
	}
	
	public void UpdateSlot()
	{
		if ( slotItemObject == null )
		{
			Hide();
			properties.canShow = false;
		}
		else
		{
			properties.canShow = true;
			
			ObjectGuiInfo objectInfo = slotItemObject.GetComponent<ObjectGuiInfo>();
		
			// The item must carry an ObjectGuiInfo. After the textures are swapped, selection is
			// re-applied only when the button is both selected and selectable.
			if ( useGameTextures )
			{
                SetImageTexture(objectInfo.gameIcon);
				pressedTexture = objectInfo.gameIconPushed;
				selectedTexture = objectInfo.gameIconPushed;
				disabledTexture = objectInfo.gameIconDisabled;
				
				if ( selected && selectable )
					SetSelected( true );
			}
			else
			{
				SetImageTexture(objectInfo.previewIcon);
				pressedTexture = objectInfo.previewIconPushed;
				selectedTexture = objectInfo.previewIconPushed;
				
				if ( selected && selectable )
					SetSelected( true );
			}
			
			if ( veiledImage != null )
			{
				// The veil is only touched if its child was found, and an unavailable item shows
				// it over the icon.
				if ( avaible )
				{
					veiledImage.Hide();
					veiledImage.properties.canShow = false;
				}
				else
				{
					veiledImage.properties.canShow = true;
					veiledImage.Show();
				}
			}
			
			Show();
		}
	}
	
	public void SetItem( GameObject item )
	{
		slotItemObject = item;
		
		if ( properties.initialized )
			UpdateSlot();
	}
	
	public void Clear()
	{
		slotItemObject = null;
		
		if ( properties.initialized )
			UpdateSlot();
	}
	
	public void SetAvaible( bool avaibleOn )
	{
		avaible = avaibleOn;
		
		if ( properties.initialized )
			UpdateSlot();
	}
	
	public bool IsEmpty()
	{
		return ( slotItemObject == null );
	}
}
