/*
 * Map marker for a level, either a skull or a flag carrying up to three stars. Init sets star
 * visibility and textures and wires buttonAction to the inner element. For a new marker it also
 * prepares a drop animation and hides the marker. PlayFallAnimation shows the marker and runs the
 * drop. The drop's end plays the fall particles, then WaitForFallEnd reveals the stars or lights
 * the flame and finally calls endAnimationAction. SetFlagDifficult picks the flag textures for a
 * difficulty.
 */
using UnityEngine;
using System.Collections;

public class MapElementButton : SGButton
{
	public enum TYPE{
		SKULL=0,
		FLAG=1,


	}

	public TYPE type;

    public SGButton element;

    public System.Action<SGEvent,SGEvent> buttonAction;


    public SGImage shadow;

    public SGImage[] stars;

    public Texture2D fullStar;
    public Texture2D emptyStar;

	public Texture2D easyFlagNormal;
	public Texture2D easyFlagPushed;

	public Texture2D normalFlagNormal;
	public Texture2D normalFlagPushed;

	public Texture2D hardFlagNormal;
	public Texture2D hardFlagPushed;


    public SGMoveAnimation fallAnimation;

    public ParticleSystem[] particleSystems;

    [System.NonSerialized]
    public bool newElement=false;

    [System.NonSerialized]
    public int starsWon=0;

    /// <summary>
    /// Index into particleSystems of the flame effect; index 0 holds the fall effect.
    /// </summary>
    int FLAME_FX=1;

	public System.Action endAnimationAction;

    void Awake()
    {
        useGUILayout=false;
    }

	public override void Init()
	{
		if(type==TYPE.FLAG)
		{
			// All three star slots are shown whenever at least one star was won; which ones are
			// full is set further down.
			if(starsWon>0)
			{
				for(int a=0;a<3;a++)
				{
					stars[a].properties.canShow=true;
					stars[a].Show();
				}
			}
			else
			{
				for(int a=0;a<3;a++)
				{
					stars[a].Hide();
					stars[a].properties.canShow=false;
				}
			}
		}

        if(newElement)
        {
            fallAnimation.endPosition=guiPositions.position;
		    // The drop starts at this y with the resting x; high-resolution iPad uses -1600
		    // instead of -900.
		    float sketchHeight=-900f;
            if(Device.IsIPad && Device.IsIPadHighRes)
            {
                sketchHeight=-1600f;
            }

            fallAnimation.initPosition=new Vector2(guiPositions.position.x,sketchHeight);
            fallAnimation.InitValuesActivated();
            fallAnimation.initAnimationAction=()=>{
				// Stars are emptied as the drop starts so WaitForFallEnd can fill them one by one.
				if(type==TYPE.FLAG)
				{
					stars[0].SetImageTexture(emptyStar);
					stars[1].SetImageTexture(emptyStar);
					stars[2].SetImageTexture(emptyStar);

					SoundPool.PlaySound("GUI_Estandarte",SoundPool.SoundType.GUI);
				}
				else
				{
					SoundPool.PlaySound("GUI_Peon",SoundPool.SoundType.GUI);
				}
            };

            fallAnimation.endAnimationAction=()=>{

				if(type==TYPE.FLAG) 
				{
					shadow.properties.canShow=true;
					shadow.Show();
				}
                element.SetDisabled(false);
                PlayFallFX();
            };

            // A new marker stays hidden until PlayFallAnimation is called.
            Hide();
        }
        else if(type==TYPE.FLAG)
        {
            for(int a=0;a<3;a++)
            {
                Texture2D texture=emptyStar;
                // Example: starsWon 2 gives full, full, empty.
                if(starsWon>a)
                {
                    texture=fullStar;
                }
                stars[a].SetImageTexture(texture);
            }
        }
        else
        {
            // An existing skull lights its flame 0.4 s after setup.
            Invoke("PlayFlameFX",0.4f);
        }

        base.Init();
        element.OnClickAction=buttonAction;
	}

    void PlayFlameFX()
    {
        particleSystems[FLAME_FX].Play();
    }

    public void PlayFallAnimation()
    {
        properties.canShow=true;
        Show();

		if(type==TYPE.FLAG)
		{
			shadow.Hide();
			shadow.properties.canShow=false;
		}

        // The inner button is disabled during the drop; the drop's end re-enables it.
        element.SetDisabled(true);
        fallAnimation.PrepareAnimation();
        fallAnimation.PlayAnimation();
    }

    void PlayFallFX()
    {
        // Without a fall effect the end action fires at once, skipping the star reveal and the
        // flame.
        if(particleSystems[0]!=null)
        {
            particleSystems[0].Play();
            StartCoroutine(WaitForFallEnd(particleSystems[0].duration));
        }
        else
        {
			if(endAnimationAction !=null)
			{
				endAnimationAction();
			}
        }

    }

    IEnumerator WaitForFallEnd(float time)
    {
        float totalTime=time;
        float actualTime=0f;

        while(actualTime<totalTime)
        {
            actualTime+=SGTime.deltaTime;
            yield return null;
        }

        // A new flag's stars appear 0.3 s apart, timed with Unity's WaitForSeconds instead of
        // SGTime.
        if(newElement && type==TYPE.FLAG)
        {
			for(int a=0;a<3;a++)
			{
				yield return new WaitForSeconds(0.3f);
				Texture2D texture=emptyStar;
				if(starsWon>a)
				{
					texture=fullStar;
				}
				stars[a].SetImageTexture(texture);
			}
        }
        else if(type==TYPE.SKULL)
        {
            particleSystems[FLAME_FX].Play();
        }

		if(endAnimationAction !=null)
		{
			endAnimationAction();
		}
	}

	public void SetFlagDifficult(GameController.DIFFICULT level)
	{
		Texture2D textureNormal=null;
		Texture2D texturePushed=null;
		switch(level)
		{
			case(GameController.DIFFICULT.HARD):
			{
				textureNormal=hardFlagNormal;
				texturePushed=hardFlagPushed;
				break;
			}
			case(GameController.DIFFICULT.MEDIUM):
			{
				textureNormal=normalFlagNormal;
				texturePushed=normalFlagPushed;
				break;
			}
			case(GameController.DIFFICULT.EASY):
			{
				textureNormal=easyFlagNormal;
				texturePushed=easyFlagPushed;
				break;
			}
		}

        // Disabled uses the normal image, so the flag looks unchanged while disabled during the
        // drop. A value matched by none of the cases sets null textures.
        element.SetImageTexture(textureNormal);
		element.pressedTexture=texturePushed;
		element.selectedTexture=texturePushed;
		element.disabledTexture=textureNormal;
	}
}
