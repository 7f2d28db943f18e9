/*
 * Fades an SGObject and its active child meshes between two alpha values. SetAnimation or the
 * parameterized PlayAnimation store the settings, PrepareAnimation snaps to the start alpha,
 * PlayAnimation gathers renderers and starts the base coroutine, and EndAnimation snaps to the
 * final alpha. Renderers are collected again on each prepare and play, so meshes added later are
 * included.
 */
using UnityEngine;

public class SGFadeAnimation : SGAnimation
{
	private SGObject animObject;

	public float initAlpha;

	public float endAlpha;

	public MeshRenderer[] renderers;

	private Color color;

	public void SetAnimation(string name, float delayTime, float time, float initAlpha, float endAlpha, SGEquations.Ease ease)
	{
		this.animationName = name;
		this.delayTime = delayTime;
		this.totalTime = time;
		this.initAlpha = initAlpha;
		this.endAlpha = endAlpha;
		this.ease = ease;
	}

	public void PlayAnimation(float delayTime, float time, float initAlpha, float endAlpha, SGEquations.Ease ease)
	{
		this.delayTime = delayTime;
		this.totalTime = time;
		this.initAlpha = initAlpha;
		this.endAlpha = endAlpha;
		this.ease = ease;
		this.PlayAnimation();
	}

	public void ForcePlay()
	{
		this.isPlaying = false;
	}

	public override void PlayAnimation()
	{
		this.animObject = this.GetComponent<SGObject>();
		// Until the object's properties are initialized, nothing fades and no coroutine starts.
		if (!this.animObject.properties.initialized)
		{
			return;
		}
		this.renderers = this.FindMaterials();
		base.StartCoroutine(this.PlayAnimation(this.totalTime));
	}

	public override void AnimationAction(float perc)
	{
		if (this.renderer != null && this.renderer.sharedMaterial.HasProperty("_Color"))
		{
			this.color = this.renderer.sharedMaterial.color;
			// Keeps RGB and replaces only alpha; ChangeFloat gets start initAlpha and change
			// endAlpha - initAlpha over a duration of 1, so fading 1 to 0.25 passes -0.75.
			this.color = new Color(this.color.r, this.color.g, this.color.b, SGEquations.ChangeFloat(perc, this.initAlpha, this.endAlpha - this.initAlpha, 1f, this.ease));
			// Writing through material gives this renderer its own material instance, leaving the
			// shared asset uncolored.
			this.renderer.material.color = this.color;
		}
		MeshRenderer[] array = this.renderers;
		foreach (MeshRenderer meshRenderer in array)
		{
			if (!(meshRenderer == null) && meshRenderer.sharedMaterial != null && meshRenderer.sharedMaterial.HasProperty("_Color"))
			{
				this.color = meshRenderer.sharedMaterial.color;
				this.color = new Color(this.color.r, this.color.g, this.color.b, SGEquations.ChangeFloat(perc, this.initAlpha, this.endAlpha - this.initAlpha, 1f, this.ease));
				meshRenderer.material.color = this.color;
			}
		}
	}

	public override void EndAnimation()
	{
		this.AnimationAction(1f);
		base.EndAnimation();
	}

	public override void PrepareAnimation()
	{
		this.animObject = this.GetComponent<SGObject>();
		this.renderers = this.FindMaterials();
		this.AnimationAction(0f);
	}

	private MeshRenderer[] FindMaterials()
	{
		// Passing false skips inactive children.
		return this.animObject.gameObject.GetComponentsInChildren<MeshRenderer>(false);
	}
}
