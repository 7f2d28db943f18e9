/*
 * Base component with empty virtual Init, ExecuteSkill and End hooks for subclasses.
 */
using UnityEngine;

public class Skill : MonoBehaviour {

	public Color primaryColor;
	public Color secondaryColor;

	void Awake () {
		useGUILayout = false;
	}

	public virtual void Init()
	{
	}
	
	public virtual void ExecuteSkill()
	{
	}
	public virtual void End()
	{
	}
}
