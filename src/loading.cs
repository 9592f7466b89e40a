/*
 * On scene start, writes default saved preferences the first time the game runs, as tracked by the
 * "firstload" flag, then loads the scene named in gamedata.nextloadscene. Later runs may show an
 * advertisement first, unless a one-shot flag suppresses it, the next scene is the shop, or ads
 * are removed.
 */
using UnityEngine;
using System.Collections;

public class loading : MonoBehaviour {

    /// <summary>
    /// Unity runs a Start that returns IEnumerator as a coroutine, so the waits delay the scene
    /// load without freezing frames.
    /// </summary>
    IEnumerator Start()
    {
		if (PlayerPrefs.GetInt ("firstload") != 1)
		{		
			PlayerPrefs.SetInt ("money", 0);
			PlayerPrefs.SetInt ("gold", 0);
			PlayerPrefs.SetInt ("currentmission",1);
			PlayerPrefs.SetInt("car_2_owned",1);
			PlayerPrefs.SetInt("car_2_wheel",1);
			PlayerPrefs.SetString("car_2_decail","cardecail1");
			PlayerPrefs.SetString("car_2_color","carblack");
            PlayerPrefs.SetInt("carselected",0);
            // With firstload at 1, later launches take the else branch instead.
            PlayerPrefs.SetInt("firstload",1);
			PlayerPrefs.SetInt ("missionscompleted",1);
			PlayerPrefs.SetInt("shownextad",2);
            //	SetWeatherData
            PlayerPrefs.SetInt("weatherstartTime",Mathf.RoundToInt(59f));
            PlayerPrefs.SetInt("weathermoonPhaseChangeTime",Mathf.RoundToInt(0f));
            PlayerPrefs.SetString("lastloadedlevel","game");
            PlayerPrefs.SetInt("lastmissiontype",1);
            // Unlockables
            PlayerPrefs.SetInt("LU_game",1);
            gamedata.nextloadscene = "game";

            garage.carid = 18;
            PlayerPrefs.SetString("car_18_color","carblack");
            PlayerPrefs.SetString("car_18_decail","cardecail1");

            gamedata.LoadData();

			yield return new WaitForSeconds(4);
		}
		else
		{
            yield return new WaitForSeconds(1);

            if(PlayerPrefs.GetInt("dontshowadnow") != 1 && gamedata.nextloadscene != "shop" && PlayerPrefs.GetInt("adsremoved") != 1)
           {
                GoogleAnalytics.Client.SendEventHit("Advertising", "ads", "ads", 10);
                showad.showadvertising();
				
            }

            // Cleared after the check, so a suppression request skips only this one load.
            PlayerPrefs.SetInt("dontshowadnow",0);
		}

        // Both branches end here; on a first run nextloadscene was just set to "game".
        Application.LoadLevel(gamedata.nextloadscene);


    }
	void Update () {
	
	}
}
