/*
 * Wraps Unity's Social API, backed by the Google Play Games plugin, for sign-in, achievements and
 * one leaderboard, plus two timing coroutines. Awake activates Play Games first, so later Social
 * calls reach it. Each reporting method builds an achievement ID from the shared prefix and a
 * suffix, which is passed in, picked from a suffix array by a type string, or fixed per case. It
 * then reports progress with a callback that at most logs the result. Methods marked Conditional
 * run only in builds that define the Achivements symbol, and calls to them elsewhere are dropped
 * along with their arguments.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GooglePlayGames;
using System.Diagnostics;

namespace Assets.Scripts
{
    public class SocialPlatformManager : MonoBehaviour
    {
        /// <summary>
        /// Shared prefix; every ID built by concatenation below is this plus a suffix, and the
        /// hard-coded IDs repeat the same prefix.
        /// </summary>
        const string AchieveId = "ACHIEVEMENT_PREFIX_";

        /// <summary>
        /// Suffix sets that IncrementAchievementsOf picks by type string: "launch" takes this one,
        /// and "die", "soul", "walk" and "tap" take the next four.
        /// </summary>
        string[] _launchAchieve = { "DA", "DQ", "Dg", "Dw", "EA", "EQ", "Eg", "Ew", "FA", "FQ" };
        string[] _die = { "Hg", "Hw" };
        string[] _soul = { "BA", "Fg" };
        string[] _walking = { "Gg", "Gw", "HA" };
        string[] _tap = { "IA", "IQ", "Ig" };

        void Awake()
        {
            // Makes Play Games the active Social platform; this has to run before any Social call
            // here, or those calls go to Unity's default platform.
            PlayGamesPlatform.Activate();
        }

        [Conditional("Achivements")]
        public void LogIn()
        {
            // Starts sign-in and discards the outcome; nothing here records whether the user is
            // signed in.
            Social.localUser.Authenticate(success => { });
        }

        [Conditional("Achivements")]
        public void UnlockAchievement(string endId)
        {
            // Progress 100.0f unlocks the achievement in full; endId "Hg", for example, reports
            // ACHIEVEMENT_PREFIX_Hg.
            Social.ReportProgress(AchieveId + endId, 100.0f, success => { });
        }

        [Conditional("Achivements")]
        public void ShowAchievements()
        {
            Social.ShowAchievementsUI();
        }

        [Conditional("Achivements")]
        public void UnlockLevelAchivement(int level)
        {
            // Only levels 1, 5, 8 and 15 carry an achievement; any other level falls through the
            // switch and reports nothing.
            switch (level)
            {
                case 1:
                    Social.ReportProgress("ACHIEVEMENT_PREFIX_Bg", 100.0f, (bool success) => { UnityEngine.Debug.Log(success ? "sucessfully unlocked" : "unlock unsuccessful"); });
                    break;
                case 5:
                    Social.ReportProgress("ACHIEVEMENT_PREFIX_Bw", 100.0f, (bool success) => { UnityEngine.Debug.Log(success ? "sucessfully unlocked" : "unlock unsuccessful"); });
                    break;
                case 8:
                    Social.ReportProgress("ACHIEVEMENT_PREFIX_Cg", 100.0f, (bool success) => { UnityEngine.Debug.Log(success ? "sucessfully unlocked" : "unlock unsuccessful"); });
                    break;
                case 15:
                    Social.ReportProgress("ACHIEVEMENT_PREFIX_Cw", 100.0f, (bool success) => { UnityEngine.Debug.Log(success ? "sucessfully unlocked" : "unlock unsuccessful"); });
                    break;
            }
        }

        [Conditional("Achivements")]
        public void IncrementAchievementsOf(string achievementType)
        {
            string[] achieveList = null;
            // An unknown type string leaves achieveList null, and the null check below then skips
            // all the work.
            switch (achievementType) 
            {
                case "launch":
                    achieveList = _launchAchieve;
                    break;
                case "die":
                    achieveList = _die;
                    break;
                case "soul":
                    achieveList = _soul;
                    break;
                case "walk":
                    achieveList = _walking;
                    break;
                case "tap":
                    achieveList = _tap;
                    break;
            }

            if (achieveList != null)
            {
                for (int a = 0; a < achieveList.Length; a++)
                {
                }

                Social.LoadAchievements(achievements =>
                {
                    if (achievements != null)
                    {
                        for (int a = 0; a < achievements.Length; a++)
                        {
                            if (achievements[a].id == AchieveId + achieveList[0] && achievements[a].completed && achievementType != "launch" && achievementType != "die")
                            {}
                        }
                    }
                });
            }
        }

        [Conditional("Achivements")]
        public void IncrementSingleOfType(string id)
        {
            // Adds one step to an incremental achievement; the service unlocks it once its step
            // total is reached.
            PlayGamesPlatform.Instance.IncrementAchievement(AchieveId + id, 1, sucess => { });

            Social.LoadAchievements(achievements => 
            {
                if (achievements != null)
                {
                    for (int a = 0; a < achievements.Length; a++)
                    {
                        if (achievements[a].id == AchieveId + id && achievements[a].completed)
                        {}
                    }
                }
            });
        }

        [Conditional("Achivements")]
        public void UnlockAndReveal(string achievementType)
        {
            // Types other than die, ghost and wait do nothing.
            switch(achievementType)
            {
                case "die":
                    Social.ReportProgress("ACHIEVEMENT_PREFIX_AQ", 100.0f, success => { });
                    break;
                case "ghost":
                    Social.ReportProgress("ACHIEVEMENT_PREFIX_Jw", 100.0f, success => { UnityEngine.Debug.Log(success); });
                    break;
                case "wait":
                    // A progress of 0.0f reports no completion; with the Play Games plugin this
                    // reveals a hidden achievement without unlocking it.
                    Social.ReportProgress("ACHIEVEMENT_PREFIX_GA", 0.0f, success => { });
                    Social.ReportProgress("ACHIEVEMENT_PREFIX_HQ", 0.0f, success => { });
                    break;
            }
        }
            
        [Conditional("Achivements")]
        public void ShowLeaderboard()
        {
            // Opens the Play Games UI for the same fixed leaderboard ID that PostScore reports to.
            PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID");
        }
        
        [Conditional("Achivements")]
        public void PostScore(int score)
        {
            Social.ReportScore(score, "LEADERBOARD_ID", success => { });
        }

        //coroutines
        public IEnumerator CountInactiveTime()
        {
            // Counts whole seconds: five one-second waits take currentCount to 5, then the second
            // loop goes on from 5 to 15, so the coroutine ends about 15 seconds after it starts.
            // WaitForSeconds uses scaled time, so a timeScale of 0 halts the count.
            int timeCount5 = 5;
            int currentCount = 0;
            while (currentCount != timeCount5)
            {
                currentCount++;
                yield return new WaitForSeconds(1.0f);
            }
            
            int timeCount15 = 15;
            while (currentCount != timeCount15)
            {
                currentCount++;
                yield return new WaitForSeconds(1.0f);
            }
        }

        public IEnumerator Count7Seconds()
        {
            int timeCount = 7;
            int currentTime = 0;
            while (currentTime != timeCount)
            {
                currentTime++;
                yield return new WaitForSeconds(1.0f);
            }

            // Needs an object tagged Input carrying an InputManager when the count ends; without
            // one this line throws.
            GameObject.FindGameObjectWithTag("Input").GetComponent<InputManager>().tapAt7 = true;
        }
    }
}
