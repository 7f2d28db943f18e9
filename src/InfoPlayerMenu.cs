/*
 * Player summary panel: Init caches the level, progress bar, gold and star widgets from the child
 * tree, and UpdatePlayerInfo pulls the current values from GameController into them.
 */
using UnityEngine;

public class InfoPlayerMenu : SGImage
{
    SGLabel levelLabel;
    SGImage levelPercentageNextImage;
    SGImage levelBackgroundBase;
    SGLabel moneyLabel;
    SGLabel starsLabel;

	void Awake()
    {
        useGUILayout=false;
    }

    public override void Init()
    {
        if(!properties.initialized)
        {
		    levelLabel=FindChild("0_box_LevelBox").FindChild<SGLabel>("0_label_Level");
            levelPercentageNextImage=FindChild("0_box_LevelBox").FindChild("1_box_Level").FindChild("0_image_Background").FindChild<SGImage>("0_image_Content");

		    moneyLabel=FindChild("1_box_GoldBox").FindChild<SGLabel>("1_label_Quantity");

		    starsLabel=FindChild("2_box_StarBox").FindChild<SGLabel>("1_label_Quantity");

            base.Init();

            // Marked initialized explicitly so later Init calls skip the child lookups.
            properties.initialized=true;
        }
    }


    void SetLevel(int level)
    {
        levelLabel.SetText("LV." + level);
    }

    void SetLevel(string s)
    {
        levelLabel.SetText(s);
    }

    void SetPercentageToNext(float total)
    {
        // Slides the bar image left by the unfilled share of its width: with total 0.25 and width
        // 200 it sits at x -150, and at 1 it sits at 0.
        levelPercentageNextImage.SetPosition((int)((total-1)*levelPercentageNextImage.guiSize.x),0);
    }

    void SetMoney(int money)
    {
        moneyLabel.SetText(money);
    }

    void SetStars(int stars)
    {
        starsLabel.SetText(stars);
    }

    public void UpdatePlayerInfo()
    {
        GameController controller=GameController.GetInstance();
        SetPercentageToNext(controller.GetLevelPercentage());
        SetMoney(controller.getMoney());
        SetStars(controller.GetStars());
		// At the top experience level the label reads MAX. instead of a number.
		if(controller.MaxExpLevel())
		{
			SetLevel("MAX.");
		}
		else
		{
        	SetLevel(controller.GetLevel());
		}

        UpdateChildrenHierarchy();
    }
}
