/*
 * Quick-use button for one potion. SetItem binds a potion object and its GUI graphics. UpdateSlot
 * shows the stock count from GameController and swaps between normal and disabled icons. UseOne
 * hands the potion to the scene's character controller, or plays a fail sound.
 */
using UnityEngine;

public class GamePotionButton : SGButton
{
    CharacterIAController character;
    SGLabel quantityLabel;
    
    [System.NonSerialized]
	public GameObject slotItemObject;
    public bool avaible;
    Texture2D icon;
    public int quantity;

    public Color withPotionsColor;
    public Color zeroPotionsColor;

    ObjectGuiInfo itemObjectGraphics;

    public bool empty=true;

    string soundFailCreateElement="GUI_FailCreateElement";

    void Awake()
    {
        useGUILayout=false;
    }

    public override void Init()
    {
        if(!properties.initialized)
        {
            quantityLabel=FindChild<SGLabel>("1_label_quantity");

            // The character is optional; without a "Character" object UseOne only plays the fail
            // sound.
            if(GameObject.Find("Character")!=null)
            {
                character=GameObject.Find("Character").GetComponent<CharacterIAController>();
            }

            base.Init();
        }

        // Runs on every Init, not just the first, so the count is refreshed each time the button
        // is set up.
        UpdateSlot();
    
    }

    public void UpdateSlot()
    {
        // Does nothing before Init, because quantityLabel is only found there.
        if(properties.initialized)
        {
            quantityLabel.Show();

            if(empty)
            {
                quantityLabel.SetText("x0");
            }
            else if(slotItemObject!=null)
            {
                quantity=GameController.GetInstance().getPotionQuantity(slotItemObject.GetComponent<Potion>().type);
                 quantityLabel.SetText("x"+quantity);

                // Example: 3 potions show "x3" in withPotionsColor with the normal icons; 0 shows
                // "x0" with the disabled pair.
                if(quantity>0)
                {
                    quantityLabel.SetColor(withPotionsColor);
                    SetImageTexture(itemObjectGraphics.gameIcon);
                    pressedTexture=itemObjectGraphics.gameIconPushed;
                }
                else
                {
                    quantityLabel.SetColor(zeroPotionsColor);
                    SetImageTexture(itemObjectGraphics.gameIconDisabled);
                    pressedTexture=itemObjectGraphics.gameIconDisabledPushed;
                }
            }
        }
    }


    public void SetItem(GameObject potion)
    {

        if(potion!=null)
        {
            slotItemObject=potion;

            itemObjectGraphics=slotItemObject.GetComponent<ObjectGuiInfo>();

            empty=false;
        }
        else
        {
            slotItemObject=null;
            itemObjectGraphics=null;
            empty=true;
        }
        UpdateSlot();
    }

    public void UseOne()
    {
        // quantity is the value cached by the last UpdateSlot, not a fresh read.
        if(character!=null && !empty && quantity!=0)
        {
            character.ClickInPotion(slotItemObject);
            
        }
        else
        {
            SoundPool.PlaySound(soundFailCreateElement,SoundPool.SoundType.GUI);
        }


    }
}
