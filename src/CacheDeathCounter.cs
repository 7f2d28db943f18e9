/*
 * Keeps two queues of kill times, one for all kills and one for arrow kills, to decide whether ten
 * kills fell within a short window. AddEnemyDeath enqueues each kill. Once a queue holds ten
 * entries, it asks AchievementController to check RAZER or UNDERTAKER, whose conditions call back
 * here to test the window and discard stale times.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static class CacheDeathCounter {

	/// <summary>
	/// Ten kills, all within 3 units of the time values passed to AddEnemyDeath.
	/// </summary>
	private static int totalDeathArrow = 10;
	private static float timeDeathCounterArrow = 3f;
	private static Queue queueEnemiesArrow = new Queue();


	private static int totalDeath = 10;
	private static float timeDeathCounter = 3f;
	private static Queue queueEnemies = new Queue();
	
	
	public static void AddEnemyDeath (float f, Damage.ORIGIN_DAMAGE orig) {
		queueEnemies.Enqueue(f);
		if (queueEnemies.Count >= totalDeath) {
			AchievementController.GetInstance().CheckAchievements("ACHIEVEMENTS_NAME_RAZER");
		}
		if (orig == Damage.ORIGIN_DAMAGE.ARROW) {
			queueEnemiesArrow.Enqueue(f);
			if (queueEnemiesArrow.Count >= totalDeathArrow) {
				AchievementController.GetInstance().CheckAchievements("ACHIEVEMENTS_NAME_UNDERTAKER");
			}
		}
	}
	
	public static bool CheckPreviousDeathArrow () {
		object[] times = queueEnemiesArrow.ToArray();
		
		bool isCompleted = true;
		// Compares each earlier time with the newest. The first one older than the window ends the
		// loop, and the final decrement leaves i one below that index. For example, with times
		// 0,1,5,6,7 and a window of 3, 1 is older than 4, so i ends at 0 and the two oldest
		// entries are dequeued, leaving 5,6,7.
		int i = times.Length-2;
		for (; i >= 0 && isCompleted; --i) {
			float current = (float)times[i];
			float lastTime = (float)times[times.Length -1];

			if (current < (lastTime - timeDeathCounterArrow)) {
				//then this, is the first before the time window, so I take 1 position ahead 
				isCompleted = false; 
			}
			
		}
		
		//this code is for cleaning the queue from old kills
		if (!isCompleted) {
			for (int j = 0; j <= i + 1; j++ ) {
				queueEnemiesArrow.Dequeue();
			}
		}
		return isCompleted;
	}


	/// <summary>
	/// Same window test and trimming as the arrow version, over kills of any origin.
	/// </summary>
	public static bool CheckPreviousDeath () {
		object[] times = queueEnemies.ToArray();
		
		bool isCompleted = true;
		int i = times.Length-2;
		for (; i >= 0 && isCompleted; --i) {
			float current = (float)times[i];
			float lastTime = (float)times[times.Length -1];

			if (current < (lastTime - timeDeathCounter)) {
				//then this, is the first before the time window, so I take 1 position ahead 
				isCompleted = false; 
			}
			
		}
		
		//this code is for cleaning the queue from old kills
		if (!isCompleted) {
			for (int j = 0; j <= i + 1; j++ ) {
				queueEnemies.Dequeue();
			}
		}
		return isCompleted;
	}

}
