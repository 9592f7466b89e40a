/*
 * Static shared state. The next scene comes from the saved "lastloadedlevel", read on first use or
 * whenever LoadData is called.
 */
using UnityEngine;
using System.Collections;

public class gamedata {
	public static int wantedlvl=0;
	public static string nextloadscene;

	static gamedata(){
		LoadData();
	}

	public static void LoadData(){
		nextloadscene=PlayerPrefs.GetString("lastloadedlevel");
	}
}
