/*
 * Slide-out potion bag. The open button, or a potion button while the bag is closed, shows the
 * scroll and plays the show slide. When that ends, the open and close buttons swap and
 * endTouchAction is registered so a touch elsewhere closes the bag. The hide slide reverses both
 * and unregisters it. inAnimation blocks clicks during slides and isOpen tracks the state. Until
 * the bag is first opened, and only outside show mode, Update replays a particle hint every
 * timeForRepeatParticles seconds while any potion is held. loadPotionList binds one button per
 * distinct potion type and needs Init to have run first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class PotionsPanel : SGImage
{

    public ParticleSystem potionsParticles;
    /// <summary>
    /// A value of 0 means the reminder timer is not running; the next Update restarts it.
    /// </summary>
    float startTime;
    public float timeForRepeatParticles = 10;

    /// <summary>
    /// Wait used by AutoCloseTimer before it tries to close.
    /// </summary>
    float animTime = 1.5f;

    SGScroll potionScroll;
    SGButton openButton;
    SGButton closeButton;

    SGMoveAnimation showAnimation;
    SGMoveAnimation hideAnimation;

    GameController controller;

    bool isOpen;
    bool inAnimation;

    /// <summary>
    /// Each AutoCloseTimer iteration increments this and keeps its own copy, so only the most
    /// recent wait may close the bag.
    /// </summary>
    int autocloseId;

    /// <summary>
    /// When true, potion clicks open and close the bag without using a potion, and the particle
    /// reminder stays off.
    /// </summary>
    bool showMode;

    System.Action endTouchAction;

    public Color withPotionsColor;
    public Color zeroPotionsColor;

    private List<GamePotionButton> potionButtonList;

    /// <summary>
    /// Set by the first open-button click; from then on the reminder never plays again.
    /// </summary>
    bool firstTimePulsed = false;

    void Awake()
    {
        useGUILayout = false;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        potionScroll = null;
        openButton = null;
        closeButton = null;
        showAnimation = null;
        hideAnimation = null;
        controller = null;
        endTouchAction = null;

        potionButtonList.Clear();
        potionButtonList = null;
    }

    private void PlayParticles()
    {
        if (potionsParticles != null)
        {
            potionsParticles.Play();
        }
    }

    void Update()
    {
        if (!showMode && !firstTimePulsed)
        {
            // Example with the default of 10: a timer started at 3 s checks the potion count once
            // the time passes 13 s. It plays only if the count is above 0, then resets startTime
            // so the next frame starts a new period.
            if (Utils.Approximately(startTime, 0))
            {
                startTime = Time.time;
            }

            float duration = Time.time - startTime;
            if (timeForRepeatParticles < duration)
            {
                startTime = 0;
                int total = 0;
                foreach (GamePotionButton potionButton in potionButtonList)
                {
                    total += potionButton.quantity;
                }

                if (0 < total)
                {
                    PlayParticles();
                }
            }
        }
    }

    public override void Init()
    {

        if (!properties.initialized)
        {
            controller = GameController.GetInstance();
            potionButtonList = new List<GamePotionButton>();

            // Closes the bag when it is open and idle. It is registered with the controller only
            // while the bag is open.
            endTouchAction = () =>
            {
                if (isOpen && !inAnimation)
                {
                    inAnimation = true;
                    hideAnimation.PlayAnimation();
                    isOpen = false;
                }
            };

            potionScroll = FindChild<SGScroll>("0_scroll_Items");

            openButton = FindChild<SGButton>("1_button_ShowPotions");
            // Marks the first press even when a slide is running, which stops the reminder.
            openButton.OnClickAction = (eventDown, eventUp) =>
            {
                firstTimePulsed = true;
                if (!inAnimation)
                {
                    inAnimation = true;
                    if (!isOpen)
                    {
                        SoundPool.PlaySound("GUI_Madera", SoundPool.SoundType.GUI);

                        potionScroll.Show();
                        showAnimation.PlayAnimation();
                        isOpen = true;
                    }
                }
            };

            closeButton = FindChild<SGButton>("2_button_HidePotions");
            closeButton.OnClickAction = (eventDown, eventUp) =>
            {
                if (!inAnimation)
                {
                    inAnimation = true;
                    if (isOpen)
                    {
                        SoundPool.PlaySound("GUI_Madera", SoundPool.SoundType.GUI);
                        hideAnimation.PlayAnimation();
                        isOpen = false;
                    }
                }
            };

            showAnimation = SGAnimation.GetAnimation(gameObject, "showM") as SGMoveAnimation;
            hideAnimation = SGAnimation.GetAnimation(gameObject, "hideM") as SGMoveAnimation;

            // After hiding, the open button is restored, the scroll is hidden and the
            // outside-touch close is unregistered.
            hideAnimation.endAnimationAction = () =>
            {
                openButton.properties.canShow = true;
                openButton.Show();
                closeButton.Hide();
                closeButton.properties.canShow = false;
                inAnimation = false;
                potionScroll.Hide();

                sgController.RemoveTouchAction(endTouchAction);
            };

            // After showing, the buttons swap and a touch outside starts to close the bag.
            showAnimation.endAnimationAction = () =>
            {
                openButton.Hide();
                openButton.properties.canShow = false;
                closeButton.properties.canShow = true;
                closeButton.Show();
                inAnimation = false;

                sgController.AddTouchAction(endTouchAction);
            };


            base.Init();
            potionScroll.Hide();
        }

        // These run on every Init call, not only on the first, so the close button is hidden again
        // each time.
        closeButton.Hide();
        closeButton.properties.canShow = false;
    }

    public void loadPotionList()
    {
        // HEALTH names the STAMINA potion: each value once.
        Potion.TYPE[] types = ((Potion.TYPE[])System.Enum.GetValues(typeof(Potion.TYPE))).Distinct().ToArray();

        // Button i is bound to the child named with index i, so the scroll needs one such child
        // per distinct type, numbered from 0.
        for (int i = 0; i < types.Length; i++)
        {
            GamePotionButton gpotion = createBagItem(i);
            gpotion.withPotionsColor = withPotionsColor;
            gpotion.zeroPotionsColor = zeroPotionsColor;
            // A type with no prefab still gets its button, set with a null item.
            if (controller.GetPrefab(types[i]) != null)
            {
                gpotion.SetItem(controller.GetPrefab(types[i]));
            }
            else
            {
                gpotion.SetItem(null);
            }

            gpotion.transform.parent = potionScroll.transform;
            potionButtonList.Add(gpotion);
        }
    }

    GamePotionButton createBagItem(int itemNumber)
    {
        GamePotionButton potionButton = potionScroll.FindChild<GamePotionButton>(itemNumber + "_item_bagItem");

        // Pressing a potion unregisters the outside-touch close, so the bag is then closed through
        // this button's click. The show animation registers it again on the next open.
        potionButton.OnTouchDownAction = (eventDown) =>
        {
            sgController.RemoveTouchAction(endTouchAction);
        };

        // The sound plays on every click, even one ignored during a slide. When closed, the bag
        // opens. When open, one potion is used unless showMode is set, and the bag closes.
        potionButton.OnClickAction = (eventUp, eventDown) =>
        {
            SoundPool.PlaySound("GUI_Madera", SoundPool.SoundType.GUI);
            if (!inAnimation)
            {
                inAnimation = true;
                if (!isOpen)
                {
                    potionScroll.Show();
                    showAnimation.PlayAnimation();
                    isOpen = true;
                }
                else
                {
                    if (!showMode)
                        potionButton.UseOne();
                    hideAnimation.PlayAnimation();
                    isOpen = false;
                }
            }
        };

        return potionButton;
    }

    /// <summary>
    /// Refreshes every slot after a potion is used.
    /// </summary>
    public void NotifyUsedPotion()
    {
        foreach (GamePotionButton potionButton in potionButtonList)
        {
            potionButton.UpdateSlot();
        }
    }

    /// <summary>
    /// Example: two timers are started and take ids 1 and 2. After animTime only the one with id 2
    /// matches autocloseId and may close; the other one exits.
    /// </summary>
    IEnumerator AutoCloseTimer()
    {
        while (isOpen)
        {
            int id = autocloseId + 1;
            autocloseId++;
            yield return new WaitForSeconds(animTime);
            if (isOpen && !inAnimation && id == autocloseId)
            {
                inAnimation = true;
                hideAnimation.PlayAnimation();
                isOpen = false;
            }
            else
            {
                break;
            }
        }
    }

    public void SetMode(bool showMode)
    {
        this.showMode = showMode;
    }
}
