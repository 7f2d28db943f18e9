/*
 * Holds an achievement's display data and a bool condition, keeping the unlocked flag in the
 * Atributes table under "Unlocked", which CheckAchievement overwrites with the condition's result
 * and the force methods set directly.
 */
using UnityEngine;
using System.Collections;
using System;

public class Achievement {

	private string name;
	private string description;
	private int stars;
	private Texture2D normalIcon;

	public Hashtable Atributes { get; set; }

	public Achievement(string name, string description, int stars, Texture2D normalIcon, Hashtable atributes, Func<bool> a)
	{
		this.name = name;
		this.description = description;
		this.stars = stars;
		this.normalIcon = normalIcon;

		this.Atributes = atributes;
		// The caller's table is stored as given; Add throws if it already holds "Unlocked".
		this.Atributes.Add ("Unlocked", false);

		this.evaluate = a;
	}


	public Achievement(string name, string description, int stars, Texture2D normalIcon, Func<bool> a)
	{
		this.name = name;
		this.description = description;
		this.stars = stars;
		this.normalIcon = normalIcon;

		this.Atributes = new Hashtable ();
		this.Atributes.Add ("Unlocked", false);

		this.evaluate = a;
	}

	public int GetInt(string key)
	{
		// Parses the value's string form, so a stored 5 or "5" both give 5; a missing key throws.
		return int.Parse (this.Atributes [key].ToString ());
	}

	public string GetName()
	{
		return name;
	}

	public string GetDescription()
	{
		return description;
	}

	public int GetStars()
	{
		return stars;
	}

	public bool IsUnlocked()
	{
		return (bool)this.Atributes ["Unlocked"];
	}

	public bool CheckAchievement()
	{
		// Each check replaces the flag, so a false result relocks the achievement and undoes
		// ForceUnlock.
		this.Atributes ["Unlocked"] = evaluate ();
		return IsUnlocked ();
	}

	Func<bool> evaluate;


	public void SetEvaluateFuncAchievement(Func<bool> a)
	{
		this.evaluate = a;
	}

	public Texture2D GetNormalIcon()
	{
		return this.normalIcon;
	}

	public void Forcelock()
	{ 
		this.Atributes["Unlocked"] = false;
	}

	public void ForceUnlock()
	{ 
		this.Atributes["Unlocked"] = true;
	}
}
