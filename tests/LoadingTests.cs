/*
 * Tests the loading level. Each test starts from fresh saves via World.Reset, registers a "shop"
 * level that builds nothing, and captures console output, where the ad and analytics stubs print.
 * A test then loads "loading", steps the engine and checks the saves written, the level reached
 * and whether an ad was asked for.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class LoadingTests {
	StringWriter output = new StringWriter();

	public LoadingTests(){
		World.Reset();
		Application.levels["shop"] = () => {};
		Console.SetOut(output);
	}

	// What a new launch does first: gamedata reads the saves.
	void LaterLaunch(string nextLevel){
		PlayerPrefs.SetInt("firstload", 1);
		PlayerPrefs.SetString("lastloadedlevel", nextLevel);
		// The static constructor of gamedata reads the saves only once, so LoadData is called
		// again after the saves are set.
		gamedata.LoadData();
		Application.LoadLevel("loading");
	}

	[Fact]
	public void FirstLaunchWritesTheStartingSavesAndLoadsTheGameAfterFourSeconds(){
		garage.carid = 0;
		gamedata.nextloadscene = null;
		Application.LoadLevel("loading");
		// Running 3.9 s and then 0.2 s places the switch to "game" between 3.9 and 4.1 s.
		Engine.Run(3.9f);
		Assert.Equal("loading", Application.loadedLevelName);
		Assert.Equal(1, PlayerPrefs.GetInt("car_2_owned"));
		Assert.Equal("cardecail1", PlayerPrefs.GetString("car_18_decail"));
		Assert.Equal(1, PlayerPrefs.GetInt("firstload"));
		Assert.Equal("game", PlayerPrefs.GetString("lastloadedlevel"));
		Assert.Equal(18, garage.carid);
		Assert.Equal("game", gamedata.nextloadscene);
		Engine.Run(0.2f);
		Assert.Equal("game", Application.loadedLevelName);
		Assert.Equal("", output.ToString());
	}

	[Fact]
	public void LaterLaunchAsksForAnAdAfterOneSecondThenLoadsTheSavedLevel(){
		LaterLaunch("game");
		Engine.Run(0.9f);
		Assert.Equal("", output.ToString());
		Engine.Run(0.2f);
		Assert.Contains("analytics event: Advertising ads ads 10", output.ToString());
		Assert.Contains("ad asked for", output.ToString());
		Assert.Equal("game", Application.loadedLevelName);
	}

	[Theory]
	[InlineData("dontshowadnow", "game")]
	[InlineData("adsremoved", "game")]
	[InlineData("firstload", "shop")]
	public void LaterLaunchAsksForNoAdWhenToldNotToOrBeforeTheShop(string key, string nextLevel){
		// With "firstload" the extra key changes nothing, so that case differs only by going to
		// "shop".
		PlayerPrefs.SetInt(key, 1);
		LaterLaunch(nextLevel);
		Engine.Run(1.1f);
		Assert.Equal("", output.ToString());
		Assert.Equal(0, PlayerPrefs.GetInt("dontshowadnow"));
		Assert.Equal(nextLevel, Application.loadedLevelName);
	}
}
