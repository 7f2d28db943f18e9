/*
 * Keeps a registry of achievements for the current save slot, keyed by their name strings, and
 * decides when each one unlocks. Game code calls CheckAchievements with a key. If that achievement
 * is still locked, its condition lambda runs: it reads game state or one of the static counter
 * classes, queues a popup when it passes, and returns whether it passed. Any unlock at once writes
 * every achievement's attribute table to the persistence document, filed under the slot number.
 * Load, NewAchievements and Delete switch, reset or remove that per-slot record, and all of them
 * act on the shared static instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class AchievementController :  PersistenceManager.PersistantObject {

		/// <summary>
		/// Resource path passed to SGUtils.CreateSGObject, both in the constructor and whenever the
		/// popup has to be recreated.
		/// </summary>
		public static String achievementPopupPath = "Prefabs/GUI/popups/AchievementPopup" ;
		/// <summary>
		/// Created lazily by GetInstance and replaced wholesale by NewAchievements. Most instance
		/// methods read and write this object rather than this, so they must be called on the
		/// current instance.
		/// </summary>
		private static AchievementController instance ;
	
		/// <summary>
		/// Maps each achievement name string to its Achievement. A key must match the string passed
		/// to CheckAchievements exactly, including the space in the KINGS SLAYER key.
		/// </summary>
		private Hashtable achievements = new Hashtable();
		public string fileName = "game_achievements" ;
		/// <summary>
		/// Records that Load finds for the current slot; only the first one is read.
		/// </summary>
		private List<PersistenceManager.PersistantObject> persistantList ;
		public int slotGame ;
		/// <summary>
		/// Static, so a single popup is shared by every controller; each construction reassigns it.
		/// </summary>
		static AchievementPopup achievementPopup;
		
		/// <summary>
		/// Builds every achievement with its condition. The first constructor argument repeats the
		/// table key, and GetName later returns it as the name used for saving. The lambdas capture
		/// this controller, so they read this object's table and show popups through it.
		/// </summary>
		public AchievementController () {
			achievementPopup = SGUtils.CreateSGObject<AchievementPopup>("Achievement_Popup", achievementPopupPath);
			

            achievements.Add("ACHIEVEMENTS_NAME_EXPERTMARKSMAN",
                             new Achievement("ACHIEVEMENTS_NAME_EXPERTMARKSMAN", "ACHIEVEMENTS_DESC_EXPERTMARKSMAN", 3, ObtainAchievementNormalIcon("killboards"),
                  new Func<bool>(() =>
            {
                // Only reads the per-battle skullshot total counted by
                // SkullShotCounter.AddSkullShotInBattle, so the check has to follow that call.
                // Because the total must equal 30, a check made at 31 fails.
                if (SkullShotCounter.MarksmanAchievementCompleted)
                {
                    AddShowAchievementPopup(AchievementPopup.ICON_TYPE.KILLBOARDS, Lang.getText("ACHIEVEMENTS_NAME_EXPERTMARKSMAN"));
                    return true;
                }
                else
                    return false;
            })));

            achievements.Add("ACHIEVEMENTS_NAME_BULLSEYE", 
                   new Achievement("ACHIEVEMENTS_NAME_BULLSEYE", "ACHIEVEMENTS_DESC_BULLSEYE", 3, ObtainAchievementNormalIcon("killboards"),
                  new Func<bool>(() =>
            {
                // Reads the unbroken skullshot streak, which must equal exactly 7 at the moment of
                // the check.
                if (SkullShotCounter.BullsEyeAchievementCompleted)
                {
                    AddShowAchievementPopup(AchievementPopup.ICON_TYPE.KILLBOARDS, Lang.getText("ACHIEVEMENTS_NAME_BULLSEYE"));
                    return true;
                }
                else
                    return false;
            })));

            achievements.Add("ACHIEVEMENTS_NAME_ARCHERMASTER",
                              new Achievement("ACHIEVEMENTS_NAME_ARCHERMASTER", "ACHIEVEMENTS_DESC_ARCHERMASTER", 2, ObtainAchievementNormalIcon("killboards"), new Hashtable() { { "Skullshots", 0 } },
                  new Func<bool>(() =>
            {
                // Every check of this key counts one skullshot. The saved total is loaded from the
                // attribute table into SkullShotCounter, incremented, and written back, so the
                // table is what survives between sessions. For example, a saved 499 becomes 500
                // and unlocks. The new count reaches disk only when Persist next runs.
                Achievement achievement = achievements["ACHIEVEMENTS_NAME_ARCHERMASTER"] as Achievement ;
                SkullShotCounter.SkullShots = achievement.GetInt("Skullshots");
                SkullShotCounter.AddSkullShot();
                achievement.Atributes["Skullshots"] = SkullShotCounter.SkullShots ;
                if (SkullShotCounter.ArcherMasterAchievementCompleted)
                {
                    AddShowAchievementPopup(AchievementPopup.ICON_TYPE.KILLBOARDS, Lang.getText("ACHIEVEMENTS_NAME_ARCHERMASTER"));
                    return true;
                }
                else
                    return false;
            })));

            achievements.Add("ACHIEVEMENTS_NAME_UNDERTAKER", 
                  new Achievement("ACHIEVEMENTS_NAME_UNDERTAKER", "ACHIEVEMENTS_DESC_UNDERTAKER", 3, ObtainAchievementNormalIcon("killboards"),
                  new Func<bool>(() =>
            {
                // Passes when every queued arrow-kill time is close to the newest one.
                // CacheDeathCounter checks this key once at least ten arrow kills are queued, and
                // the call also drops stale entries.
                bool isCompleted = CacheDeathCounter.CheckPreviousDeathArrow();
                if (isCompleted)
                {
                    AddShowAchievementPopup(AchievementPopup.ICON_TYPE.KILLBOARDS, Lang.getText("ACHIEVEMENTS_NAME_UNDERTAKER"));
                }
                return isCompleted;
            })));

            achievements.Add("ACHIEVEMENTS_NAME_EASYTRIGGER", 
                   new Achievement("ACHIEVEMENTS_NAME_EASYTRIGGER", "ACHIEVEMENTS_DESC_EASYTRIGGER", 1, ObtainAchievementNormalIcon("killboards"),
                  new Func<bool>(() =>
            {
                // Measures real time since the last ShotTimer.Reset; the achievement passes when
                // that gap is under 5.1 seconds.
                ShotTimer.RecordTime();
                if (ShotTimer.AchievementCompleted)
                {
                    AddShowAchievementPopup(AchievementPopup.ICON_TYPE.KILLBOARDS, Lang.getText("ACHIEVEMENTS_NAME_EASYTRIGGER"));
                    return true;
                }
                else
                    return false;
            })));

            achievements.Add("ACHIEVEMENTS_NAME_STEADY_HANDED", 
                  new Achievement("ACHIEVEMENTS_NAME_STEADY_HANDED", "ACHIEVEMENTS_DESC_STEADY_HANDED", 3, ObtainAchievementNormalIcon("killboards"),
                  new Func<bool>(() =>
            {
                // Accuracy is compared as a fraction: 0.85 passes, 0.84 does not.
                float currentAccuracy = Arrow.GetAccuracyArcher();
                if (currentAccuracy >= 0.85f)
                {
                    AddShowAchievementPopup(AchievementPopup.ICON_TYPE.KILLBOARDS, Lang.getText("ACHIEVEMENTS_NAME_STEADY_HANDED"));
                    return true;
                }
                else
                    return false;
            })));
			

            achievements.Add("ACHIEVEMENTS_NAME_RAZER", 
                new Achievement("ACHIEVEMENTS_NAME_RAZER", "ACHIEVEMENTS_DESC_RAZER", 3, ObtainAchievementNormalIcon("killboards"),
                  new Func<bool>(() =>
            {
                // Same window test as UNDERTAKER, but over kills of any origin.
                bool isCompleted = CacheDeathCounter.CheckPreviousDeath();
                if (isCompleted)
                {
                    AddShowAchievementPopup(AchievementPopup.ICON_TYPE.KILLBOARDS, Lang.getText("ACHIEVEMENTS_NAME_RAZER"));
                }
                return isCompleted;
            })));
			
			// The key contains a space, and callers must pass it in exactly this form.
			achievements.Add("ACHIEVEMENTS_NAME_KINGS SLAYER", 
				new Achievement("ACHIEVEMENTS_NAME_KINGS SLAYER", "ACHIEVEMENTS_DESC_KINGS SLAYER", 3, ObtainAchievementNormalIcon("killboards"),
					new Func<bool>(() => 
					{

                            // Passes when the stage's timeInScene is at most 600; for example,
                            // 599.5 unlocks and 600.1 does not.
                            if (LevelController.GetInstance().Stage.timeInScene <= 600f) {
                                AddShowAchievementPopup(AchievementPopup.ICON_TYPE.KILLBOARDS, Lang.getText("ACHIEVEMENTS_NAME_KINGS SLAYER"));
                                return true;
                            } else
                                return false;
	                }
            )));

            achievements.Add("ACHIEVEMENTS_NAME_GRENADIER",
                new Achievement("ACHIEVEMENTS_NAME_GRENADIER", "ACHIEVEMENTS_DESC_GRENADIER", 1, ObtainAchievementNormalIcon("potions"), new Hashtable() { { "Potions", 0 } },
                  new Func<bool>(() =>
            {
                // Same load, increment and write-back pattern as ARCHERMASTER: a saved 9 becomes
                // 10 and unlocks. Because the test is equality, a count that is already past 10
                // never unlocks.
                Achievement achievement = achievements["ACHIEVEMENTS_NAME_GRENADIER"] as Achievement;
                PotionCounter.Potions = achievement.GetInt("Potions");
                PotionCounter.AddPotion();
                achievement.Atributes["Potions"] = PotionCounter.Potions;
                if (PotionCounter.GrenadierAchievementCompleted)
                {
                    AddShowAchievementPopup(AchievementPopup.ICON_TYPE.POTIONS, Lang.getText("ACHIEVEMENTS_NAME_GRENADIER"));
                    return true;
                }
                else
                    return false;
            })));

            achievements.Add("ACHIEVEMENTS_NAME_WELLHYDRATED", 
                    new Achievement("ACHIEVEMENTS_NAME_WELLHYDRATED", "ACHIEVEMENTS_DESC_WELLHYDRATED", 1, ObtainAchievementNormalIcon("potions"),
                new Func<bool>(() =>
                {
                    // Each check counts one stamina potion in the per-battle counter, so the third
                    // check since PotionCounter.Reset unlocks it.
                    PotionCounter.AddStaminaPotion();
                    if (PotionCounter.WellHydratedAchievementCompleted)
                    {
                        AddShowAchievementPopup(AchievementPopup.ICON_TYPE.POTIONS, Lang.getText("ACHIEVEMENTS_NAME_WELLHYDRATED"));
                        return true;
                    }
                    else
                        return false;
                })));
			
			achievements.Add("ACHIEVEMENTS_NAME_ALCHEMIST", 
				new Achievement("ACHIEVEMENTS_NAME_ALCHEMIST", "ACHIEVEMENTS_DESC_ALCHEMIST", 2, ObtainAchievementNormalIcon("potions"),
							  new Func<bool>(() =>
                    {

                        // Starts true and is cleared by any potion whose count is zero or below,
                        // so with no potions at all the achievement unlocks.
                        bool completed = true;

                        SortedDictionary<GameObject, object> potions = GameController.GetInstance().GetPotions();
                        // The values are stored as object and unboxed to int here, so each one
                        // must hold a boxed int.
                        foreach (int potionNum in potions.Values)
                        {
                            if (potionNum <= 0)
                            {
                                completed = false;
                            }
                        }
                        if (completed)
                        {

                            AddShowAchievementPopup(AchievementPopup.ICON_TYPE.POTIONS, Lang.getText("ACHIEVEMENTS_NAME_ALCHEMIST"));
                        }

                        return completed;
                    }
            )));
            achievements.Add("ACHIEVEMENTS_NAME_UNCLESCROGE", 
			   new Achievement("ACHIEVEMENTS_NAME_UNCLESCROGE", "ACHIEVEMENTS_DESC_UNCLESCROGE", 3, ObtainAchievementNormalIcon("shop"),
							  new Func<bool>(() =>
                    {
                        // Passes at 15000 money or more.
                        if (GameController.GetInstance().getMoney() >= 15000)
                        {
                            AddShowAchievementPopup(AchievementPopup.ICON_TYPE.SHOPPING, Lang.getText("ACHIEVEMENTS_NAME_UNCLESCROGE"));
                            return true;
                        }
                        else
                            return false;
                    }
			)));

            achievements.Add("ACHIEVEMENTS_NAME_LASTESTTECH", 
                                new Achievement("ACHIEVEMENTS_NAME_LASTESTTECH", "ACHIEVEMENTS_DESC_LASTESTTECH", 3, ObtainAchievementNormalIcon("shop"),
							  new Func<bool>(() =>
                {
                    bool completed = false;
                    SortedDictionary<GameObject, object> bows = GameController.GetInstance().GetBows();
                    // Scans every owned bow object, each of which must carry a Bow component, and
                    // passes if any is of type HORUS_BOW.
                    foreach (GameObject bow in bows.Keys)
                    {

                        if (bow.GetComponent<Bow>().type == Item.TYPE.HORUS_BOW)
                        {
                            completed = true;

                        }
                    }
                    if (completed)
                    {
                        AddShowAchievementPopup(AchievementPopup.ICON_TYPE.SHOPPING, Lang.getText("ACHIEVEMENTS_NAME_LASTESTTECH"));
                    }
                    return completed;
                }
			)));
            achievements.Add("ACHIEVEMENTS_NAME_ARSENALOWNER", 
						new Achievement("ACHIEVEMENTS_NAME_ARSENALOWNER", "ACHIEVEMENTS_DESC_ARSENALOWNER", 3, ObtainAchievementNormalIcon("shop"),
							  new Func<bool>(() =>
                        {
                            // Compares only the number of owned bows with the number listed by
                            // GetDarkBookBows, not which bows they are.
                            if (GameController.GetInstance().GetBows().Keys.Count == GameController.GetInstance().GetDarkBookBows().Count)
                            {
                                AddShowAchievementPopup(AchievementPopup.ICON_TYPE.SHOPPING, Lang.getText("ACHIEVEMENTS_NAME_ARSENALOWNER"));
                                return true;
                            }
                            else
                                return false;
                        }
			)));

            achievements.Add("ACHIEVEMENTS_NAME_BRAZERCOLLECTOR", 
				new Achievement("ACHIEVEMENTS_NAME_BRAZERCOLLECTOR", "ACHIEVEMENTS_DESC_BRAZERCOLLECTOR", 3, ObtainAchievementNormalIcon("shop"),
							  new Func<bool>(() =>
                        {
                            // Same count-only comparison, for bracers against the bracer list.
                            if (GameController.GetInstance().GetBracers().Keys.Count == GameController.GetInstance().GetDarkBookBracer().Count)
                            {
                                AddShowAchievementPopup(AchievementPopup.ICON_TYPE.SHOPPING, Lang.getText("ACHIEVEMENTS_NAME_BRAZERCOLLECTOR"));
                                return true;
                            }
                            else
                                return false;
                        }
			)));
			
			
			achievements.Add("ACHIEVEMENTS_NAME_WALKOFFAME", 
							new Achievement("ACHIEVEMENTS_NAME_WALKOFFAME", "ACHIEVEMENTS_DESC_WALKOFFAME", 3, ObtainAchievementNormalIcon("experience"),
							  new Func<bool>(() =>
                        {
                            // Passes at 90 stars or more.
                            if (GameController.GetInstance().GetStars() >= 90)
                            {
                                AddShowAchievementPopup(AchievementPopup.ICON_TYPE.EXPERIENCE, Lang.getText("ACHIEVEMENTS_NAME_WALKOFFAME"));
                                return true;
                            }
                            else
                                return false;
                        }
			)));
			
			
			achievements.Add("ACHIEVEMENTS_NAME_IMNOTANOOB", 
							 new Achievement("ACHIEVEMENTS_NAME_IMNOTANOOB", "ACHIEVEMENTS_DESC_IMNOTANOOB", 3, ObtainAchievementNormalIcon("experience"),
							  new Func<bool>(() =>
                        {
                            // Passes once the player's level is 12 or higher.
                            if (GameController.GetInstance().GetLevel() >= 12)
                            {
                                AddShowAchievementPopup(AchievementPopup.ICON_TYPE.EXPERIENCE, Lang.getText("ACHIEVEMENTS_NAME_IMNOTANOOB"));
                                return true;
                            }
                            else
                                return false;
                        }
			)));
			
		achievements.Add("ACHIEVEMENTS_NAME_CONSTRUCTOR", 
							 new Achievement("ACHIEVEMENTS_NAME_CONSTRUCTOR", "ACHIEVEMENTS_DESC_CONSTRUCTOR", 1, ObtainAchievementNormalIcon("build"),
							  new Func<bool>(() =>
                        {
                            // Reads the static tower count, which must be at least four.
                            if (BaseElement.towersCount >= 4)
                            {
                                AddShowAchievementPopup(AchievementPopup.ICON_TYPE.BUILDING, Lang.getText("ACHIEVEMENTS_NAME_CONSTRUCTOR"));
                                return true;
                            }
                            else
                                return false;
                        }
			)));
			
			

			achievements.Add("ACHIEVEMENTS_NAME_TRAFFICWARDEN", 
							 new Achievement("ACHIEVEMENTS_NAME_TRAFFICWARDEN", "ACHIEVEMENTS_DESC_TRAFFICWARDEN", 1, ObtainAchievementNormalIcon("build"),
							  new Func<bool>(() =>
                        {
                            if (BaseElement.strategicsCount >= 4)
                            {
                                AddShowAchievementPopup(AchievementPopup.ICON_TYPE.BUILDING, Lang.getText("ACHIEVEMENTS_NAME_TRAFFICWARDEN"));
                                return true;
                            }
                            else
                                return false;
                        }
			)));
			
		achievements.Add("ACHIEVEMENTS_NAME_EXPERTINGENEER", 
							 new Achievement("ACHIEVEMENTS_NAME_EXPERTINGENEER", "ACHIEVEMENTS_DESC_EXPERTINGENEER", 2, ObtainAchievementNormalIcon("build"),
							  new Func<bool>(() =>
                        {
                            // Needs the highest tower level to be exactly 4; any other value
                            // fails.
                            if (BaseElement.maxLevelTower == 4)
                            {
                                AddShowAchievementPopup(AchievementPopup.ICON_TYPE.BUILDING, Lang.getText("ACHIEVEMENTS_NAME_EXPERTINGENEER"));
                                return true;
                            }
                            else
                                return false;
                        }
			)));
			
		achievements.Add("ACHIEVEMENTS_NAME_ARCHITECT", 
							 new Achievement("ACHIEVEMENTS_NAME_ARCHITECT", "ACHIEVEMENTS_DESC_ARCHITECT", 3, ObtainAchievementNormalIcon("build"),
							  new Func<bool>(() =>
                        {
                            // Passes only when exactly six distinct tower types are recorded as
                            // keys.
                            if (BaseElement.towerTypes.Keys.Count == 6)
                            {
                                AddShowAchievementPopup(AchievementPopup.ICON_TYPE.BUILDING, Lang.getText("ACHIEVEMENTS_NAME_ARCHITECT"));
                                return true;
                            }
                            else
                                return false;
                        }
			)));
			
			
		achievements.Add("ACHIEVEMENTS_NAME_APPRENTICE", 
							 new Achievement("ACHIEVEMENTS_NAME_APPRENTICE", "ACHIEVEMENTS_DESC_APPRENTICE", 1, ObtainAchievementNormalIcon("miscellany"),
							  new Func<bool>(() =>
                        {
                            // Level_0 is looked up in the loaded scene. Outside the scene that
                            // holds the level objects, this returns false and the achievement
                            // stays locked.
                            GameObject baseLevel = GameObject.Find("Level_0");
                            if (baseLevel != null)
                            {
                                // Easy counts only if Level_0 and every level reachable from it
                                // through nextLevels were completed on that difficulty.
                                bool difficultCompleted = CheckPassedLevelsInDifficult(baseLevel.GetComponent<LevelDetail>(), GameController.DIFFICULT.EASY);
                                if (difficultCompleted)
                                {
                                    AddShowAchievementPopup(AchievementPopup.ICON_TYPE.SPECIAL, Lang.getText("ACHIEVEMENTS_NAME_APPRENTICE"));
                                }
                                return difficultCompleted;
                            }
                            return false;
                        }
			)));
			
			
		achievements.Add("ACHIEVEMENTS_NAME_HERO", 
							 new Achievement("ACHIEVEMENTS_NAME_HERO", "ACHIEVEMENTS_DESC_HERO", 2, ObtainAchievementNormalIcon("miscellany"),
							  new Func<bool>(() =>
                        {
                            GameObject baseLevel = GameObject.Find("Level_0");
                            if (baseLevel != null)
                            {
                                // Same graph test on medium difficulty.
                                bool difficultCompleted = CheckPassedLevelsInDifficult(baseLevel.GetComponent<LevelDetail>(), GameController.DIFFICULT.MEDIUM);
                                if (difficultCompleted)
                                {
                                    AddShowAchievementPopup(AchievementPopup.ICON_TYPE.SPECIAL, Lang.getText("ACHIEVEMENTS_NAME_HERO"));
                                }
                                return difficultCompleted;
                            }
                            return false;
                        }
			)));
			
		achievements.Add("ACHIEVEMENTS_NAME_ALIVINGLEGEND", 
							 new Achievement("ACHIEVEMENTS_NAME_ALIVINGLEGEND", "ACHIEVEMENTS_DESC_ALIVINGLEGEND", 3, ObtainAchievementNormalIcon("miscellany"),
							  new Func<bool>(() =>
                        {
                            GameObject baseLevel = GameObject.Find("Level_0");
                            if (baseLevel != null)
                            {
                                // Same graph test on hard difficulty.
                                bool difficultCompleted = CheckPassedLevelsInDifficult(baseLevel.GetComponent<LevelDetail>(), GameController.DIFFICULT.HARD);
                                if (difficultCompleted)
                                {
                                    AddShowAchievementPopup(AchievementPopup.ICON_TYPE.SPECIAL, Lang.getText("ACHIEVEMENTS_NAME_ALIVINGLEGEND"));
                                }
                                return difficultCompleted;
                            }
                            return false;
                        }
			)));
			
		achievements.Add("ACHIEVEMENTS_NAME_GODSFURY", 
							new Achievement("ACHIEVEMENTS_NAME_GODSFURY", "ACHIEVEMENTS_DESC_GODSFURY", 2, ObtainAchievementNormalIcon("miscellany"),
							  new Func<bool>(() =>
                        {
                            // Passes after five or more uses of the bracer skill button.
                            if (BracerSkillButton.usedNumber >= 5)
                            {
                                AddShowAchievementPopup(AchievementPopup.ICON_TYPE.SPECIAL, Lang.getText("ACHIEVEMENTS_NAME_GODSFURY"));
                                return true;
                            }
                            else
                                return false;
                        }
			)));
			
		achievements.Add("ACHIEVEMENTS_NAME_BADPULSE", 
							 new Achievement("ACHIEVEMENTS_NAME_BADPULSE", "ACHIEVEMENTS_DESC_BADPULSE", 1, ObtainAchievementNormalIcon("miscellany"),
							  new Func<bool>(() =>
                        {
                            // Has no condition: the first check of this key unlocks it, so the
                            // caller decides the moment by when it checks.
                            AddShowAchievementPopup(AchievementPopup.ICON_TYPE.SPECIAL, Lang.getText("ACHIEVEMENTS_NAME_BADPULSE"));
                            return true;
                        }
			)));

			
			
		}
		
		/// <summary>
		/// The first call builds the controller, which also loads the popup. Later calls return the
		/// same object until NewAchievements replaces it.
		/// </summary>
		public static AchievementController GetInstance () {
			if (instance == null) {
				instance = new AchievementController();
			}
			return instance;
		}	
		
		public void CheckAchievements (string key) {
			// An unknown key yields null from the Hashtable, and the cast lets null through, so an
			// unlisted key returns quietly.
			Achievement achievement = (Achievement) instance.achievements[key];

			if (achievement == null) {
				return;
			}
			
			// Unlocked achievements are skipped, so the popup and Persist happen once per unlock.
			// A condition that fails can be re-run by a later call.
			if (!achievement.IsUnlocked()) {
					//checks the achievement if its still locked
					achievement.CheckAchievement();
					if (achievement.IsUnlocked()) {
						// Saving right after the unlock records it even if the game exits before
						// any other save.
						instance.Persist(); 
					}
			} 
		}

        public void AddShowAchievementPopup(AchievementPopup.ICON_TYPE iconType, string keyMessage)
        {
			// Unity reports a destroyed object as null, so this also recreates a popup destroyed
			// after the controller was built.
			if(achievementPopup == null) {
				achievementPopup = SGUtils.CreateSGObject<AchievementPopup>("Achievement_Popup", achievementPopupPath);
			}
            // The message passed here has already been translated by Lang.getText in the caller.
            achievementPopup.AddShowAchievementPopup(iconType, keyMessage);
        }

        public void ShowAchievementUI()
        {
        }
		
		public void ShowLeaderUI () {
		}
		
		/// <summary>
		/// Returns the live table, so changes callers make to it are what Persist saves.
		/// </summary>
		public Hashtable GetAchievements() {
			return instance.achievements;
		}

		/// <summary>
		/// Replaces the shared instance with a newly built controller whose achievements start from
		/// their constructor state, then saves it under the given slot straight away. The object
		/// this is called on is no longer the instance afterwards.
		/// </summary>
		public void NewAchievements(int gameSlot) {
			instance = new AchievementController() ;
			instance.slotGame = gameSlot ;
			instance.Persist() ;
		}

		public void Load (int gameSlot) {
			instance.slotGame = gameSlot ;
			// Selects the saved records whose slotGame, compared as text, equals this slot; for
			// example, slot 2 matches a record storing 2 as a string.
			instance.persistantList = PersistenceManager.GetInstance().Select(fileName, delegate(Hashtable objInfo) {
				return Utils.SafeCompare(Utils.SafeToString(objInfo["slotGame"]), slotGame + "") ;
			}) ;
			// For each achievement, a saved attribute table replaces the current one wholesale,
			// and an achievement missing from the record keeps its constructor state. When the
			// slot has no record at all, every achievement is forced locked instead.
			foreach(Achievement achievement in instance.achievements.Values) {
				if (persistantList.Count > 0) {
					Hashtable savedAchievementInfo = persistantList[0].Get(achievement.GetName()) as Hashtable ;
					if (savedAchievementInfo != null) {
						achievement.Atributes = savedAchievementInfo ;
					}

				}
				else {
					achievement.Forcelock();
				}
			}

            // Saving at once creates the slot's record when none existed and writes back the
            // merged state.
            instance.Persist();
		}

		public void Delete (int gameSlot) {
			// Removes every record of the slot from the document, then writes the document out.
			PersistenceManager.GetInstance().Delete(fileName, delegate(Hashtable objInfo) {
				return Utils.SafeCompare(Utils.SafeToString(objInfo["slotGame"]), gameSlot + "");
			}) ;
			PersistenceManager.GetInstance().PersistDocument(fileName);
		}

		/// <summary>
		/// Copies the slot number as text, and each achievement's attribute table under its name,
		/// onto the shared instance. It then inserts that object into the document with a predicate
		/// matching records of the same slot, and writes the document.
		/// </summary>
		public override void Persist () {
			//stores the gameslot
			instance.Add("slotGame", Utils.SafeToString(slotGame)) ;
			//stores all achievements
			foreach (Achievement achievement in achievements.Values) {
				instance.Add(achievement.GetName(),achievement.Atributes) ;
			}
			PersistenceManager.GetInstance().Insert(fileName, instance, delegate(Hashtable objInfo) {
				return Utils.SafeCompare(Utils.SafeToString(objInfo["slotGame"]), Utils.SafeToString(Get("slotGame") )) ;
			}) ;
			PersistenceManager.GetInstance().PersistDocument(fileName) ;
		}
		
		/// <summary>
		/// Falls back to the killboards icon when the named one is not in Resources; the result is
		/// still null if that icon is missing too.
		/// </summary>
		private Texture2D ObtainAchievementNormalIcon (string iconName) {

			
			// get icon from resources
			Texture2D icon = Resources.Load("Textures/GUI/AchievementsScene/Icons/"+iconName) as Texture2D;
			if  (icon == null) {
				icon = Resources.Load("Textures/GUI/AchievementsScene/Icons/killboards") as Texture2D;
					

			}
			return icon;
		}
		
		
		/// <summary>
		/// Walks the level graph depth first. A level passes when it is completed on the difficulty
		/// and all its next levels pass. For example, Level_0 completed with next levels A
		/// completed and B not gives false. After the first failure, the &amp;&amp; skips further
		/// recursion, and a level with no next levels returns its own completion.
		/// </summary>
		private bool CheckPassedLevelsInDifficult (LevelDetail level, GameController.DIFFICULT difficult) {
			bool passed = GameController.GetInstance().IsLevelCompleteInDifficult(level.levelDetailInfo.logicName, difficult);
			if (passed) {
				for (int i = 0; i < level.levelDetailInfo.nextLevels.Length; i++) {
					passed = passed && CheckPassedLevelsInDifficult(level.levelDetailInfo.nextLevels[i].GetComponent<LevelDetail>(), difficult);
				}
			}
			return passed;
		}





}
