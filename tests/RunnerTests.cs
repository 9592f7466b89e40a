/*
 * Tests the runner AI in the example's game scene. Each test rebuilds the scene with fresh saves,
 * stops the player at the origin and runs one step so every Start has run. It then hands both
 * runners to their spawners and captures Debug.Log output. Tests move runners or the player, step
 * the engine, and check positions, waypoints, activity, counts, wanted level, money and logs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class RunnerTests {
	GameObject player;
	Rigidbody car;
	SmartAIPerson2_2 walker, police;
	StringWriter log = new StringWriter();

	// The example's game scene with the player standing still at the origin, both runners handed to their spawners.
	public RunnerTests(){
		World.Reset();
		Application.LoadLevel("game");
		player = GameObject.Find("player");
		car = player.GetComponent<Rigidbody>();
		// The speed is zeroed before the first step, so the player stays at the origin unless a
		// test sets a speed.
		car.velocity = Vector3.zero;
		walker = Scenes.walker;
		police = Scenes.police;
		Engine.Run(Time.deltaTime);
		Scenes.Hand(walker, true);
		Scenes.Hand(police, false);
		// Standard error is captured only now, so log holds nothing from the setup.
		Console.SetError(log);
	}

	spawncar Spawner(string name){
		return GameObject.Find(name).GetComponent<spawncar>();
	}

	float Hidden(string field){
		return (float)typeof(SmartAIPerson2_2).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(walker);
	}

	Collider BrakeZone(){
		GameObject zone = new GameObject("zone");
		zone.tag = "BrakeZone";
		return zone.AddComponent<Collider>();
	}

	[Fact]
	public void RunnerWalksItsPathAndStartsOverAfterTheLastWaypoint(){
		// Scenes.Runner names the object "person", so this expects the name to have changed by
		// now.
		Assert.Equal("runner", walker.gameObject.name);
		Vector3 start = walker.transform.position;
		Engine.Run(0.2f);
		// 0.2 s is 10 steps of 0.02 s, so a distance of 1 means 5 units a second.
		Assert.Equal(1, Vector3.Distance(start, walker.transform.position), 3);
		// Waypoint 1 is (12, 0, 40), 4 along x from the start, so a dot of 1 means the walker
		// faces +x.
		Assert.Equal(1, Vector3.Dot(walker.transform.forward, (walker.waypoints[1] - start).normalized), 3);
		List<int> passed = new List<int> { walker.currentWaypoint };
		// 200 steps make 4 s. At 5 units a second the walker goes round the 16-unit square in 3.2
		// s, enough to pass the last waypoint and reach 0 and then 1 again.
		for(int step = 0; step < 200; step++){
			Engine.Run(Time.deltaTime);
			if(passed.Last() != walker.currentWaypoint){ passed.Add(walker.currentWaypoint); }
		}
		Assert.Equal(new[] { 1, 2, 3, 0, 1 }, passed.Take(5));
	}

	[Fact]
	public void RunnerFarBehindThePlayerIsTakenOffTheRoadATenthOfASecondLater(){
		walker.transform.position = new Vector3(0, 0, -50);
		// Running 0.06 s and then 0.1 s puts the removal between 3 and 8 steps after the move.
		Engine.Run(0.06f);
		Assert.True(walker.gameObject.activeSelf);
		Engine.Run(0.1f);
		Assert.False(walker.gameObject.activeSelf);
		Assert.Equal(0, Spawner("WaydirectionsL").currentcars);
		Assert.Empty(walker.waypoints);
	}

	[Theory]
	[InlineData(170, false)]
	[InlineData(100, true)]
	[InlineData(-40, true)]
	public void OnlyARunnerBehindBeyond45OrAnyBeyond160IsRemoved(float z, bool stays){
		walker.transform.position = new Vector3(0, 0, z);
		Engine.Run(0.3f);
		Assert.Equal(stays, walker.gameObject.activeSelf);
	}

	[Fact]
	public void PoliceChasesASpeedingPlayerAndRunsToHim(){
		car.velocity = new Vector3(0, 0, 30);
		Engine.Run(0.1f);
		Assert.True(police.followplayer);
		Assert.True(police.policelight.activeSelf);
		Assert.True(police.audio.isPlaying);
		Assert.Equal(1, Spawner("WaydirectionsR").currentpolicefollow);
		// The wanted bar is expected at a hundredth of the wanted level: 2 gives 0.02, and 4 gives
		// 0.04 further down.
		Assert.Equal(2, gamedata.wantedlvl);
		Assert.Equal(0.02f, GameObject.Find("wantedbar").GetComponent<UIProgressBar>().value);
		car.velocity = Vector3.zero;
		Engine.Run(3);
		Assert.True(Vector3.Distance(police.transform.position, player.transform.position) < 0.5f);
	}

	[Theory]
	[InlineData(20, 10, 0, false)]
	[InlineData(20, 10, 2, true)]
	[InlineData(50, 30, 0, false)]
	public void PoliceChasesOnlyANearPlayerWhoSpeedsOrIsWanted(float distance, float speed, int wanted, bool follows){
		police.transform.position = new Vector3(0, 0, distance);
		car.velocity = new Vector3(0, 0, speed);
		gamedata.wantedlvl = wanted;
		Engine.Run(0.12f);
		Assert.Equal(follows, police.followplayer);
	}

	[Fact]
	public void FarFollowerAddsThePlayersPlaceEachSecondUpTo25(){
		police.transform.position = new Vector3(0, 0, 60);
		// Runspeed 0 keeps the police at 60. After 2 s three places are expected, and after 30 s
		// more the list stops at 25.
		police.runspeed = 0;
		police.policecheck(true);
		Engine.Run(2);
		Assert.Equal(3, police.waypoints.Count);
		Engine.Run(30);
		Assert.Equal(25, police.waypoints.Count);
	}

	[Fact]
	public void FollowerLeftBehindBeyond120IsEscapedFrom(){
		police.policecheck(true);
		police.policehp = 10;
		police.smoke.SetActive(true);
		police.transform.position = new Vector3(0, 0, -130);
		Engine.Run(0.2f);
		Assert.False(police.gameObject.activeSelf);
		Assert.Equal(4, gamedata.wantedlvl);
		Assert.Equal(0.04f, GameObject.Find("wantedbar").GetComponent<UIProgressBar>().value);
		// Escaping is expected to raise wanted from 0 to 4 and pay 50 into the round money.
		Assert.Equal(50, GameObject.Find("missionmanager").GetComponent<missionmanager>().roundmoney);
		Assert.Contains("Escaped from chaser!", log.ToString());
		Assert.Equal(0, Spawner("WaydirectionsR").currentpolicefollow);
		Assert.False(police.followplayer || police.policelight.activeSelf || police.audio.isPlaying || police.smoke.activeSelf);
		Assert.Equal(100, police.policehp);
	}

	[Fact]
	public void EscaperSteersAwayFromObstaclesAndIsNeverRemovedForDistance(){
		GameObject obstacle = new GameObject("obstacle");
		obstacle.layer = 8;
		obstacle.AddComponent<Collider>();
		obstacle.transform.position = new Vector3(10.5f, 0.7f, 230);
		// The obstacle's layer 8 is the only layer in the walker's raycastLayers. The obstacle
		// sits 10 back on z and 1.5 off on x from the walker.
		walker.raycastLayers = new LayerMask { value = 1 << 8 };
		walker.transform.position = new Vector3(12, 0, 240);
		walker.tryotescape(8, 10, 50);
		Engine.Run(0.1f);
		Assert.NotEqual(0, Hidden("inputSteer"));
		Assert.Equal(50, walker.policehp);
		Assert.NotNull(walker.transform.FindChild("escapemarker"));
		Engine.Run(6);
		Assert.NotEqual(0, Hidden("randomRange"));
		Assert.True(walker.gameObject.activeSelf);
		Assert.True(Vector3.Distance(walker.transform.position, player.transform.position) > 160);
	}

	[Fact]
	public void RunnerHitByThePlayerFallsAndRunsAgainThreeSecondsLater(){
		walker.gameObject.SendMessage("OnCollisionEnter", new Collision(GameObject.Find("way")));
		Assert.False(walker.animation.IsPlaying("fall"));
		walker.gameObject.SendMessage("OnCollisionEnter", new Collision(player));
		Assert.True(walker.animation.IsPlaying("fall"));
		Assert.Contains("Step out of the car to arrest the criminal.", log.ToString());
		Vector3 down = walker.transform.position;
		// Running 2.9 s and then 0.2 s means the walker must lie still until about 3 s and run
		// again by 3.1 s.
		Engine.Run(2.9f);
		Assert.Equal(down, walker.transform.position);
		Engine.Run(0.2f);
		Assert.True(walker.animation.IsPlaying("run"));
		Assert.NotEqual(down, walker.transform.position);
	}

	[Fact]
	public void ArrestedRunnerFallsAndStaysDown(){
		walker.arrested();
		Vector3 down = walker.transform.position;
		Engine.Run(4);
		Assert.True(walker.animation.IsPlaying("fall"));
		Assert.Equal(down, walker.transform.position);
	}

	[Fact]
	public void BrakeZoneBrakesTheRunnerUntilItLeaves(){
		Collider zone = BrakeZone();
		walker.gameObject.SendMessage("OnTriggerEnter", zone);
		Assert.True(walker.braking);
		Assert.Equal(walker.brakeZone, walker.BrakePower);
		walker.gameObject.SendMessage("OnTriggerExit", zone);
		Assert.False(walker.braking);
		Assert.Equal(0, walker.BrakePower);
	}

	[Theory]
	[InlineData(true, false)]
	[InlineData(false, true)]
	public void FollowerOrEscaperIgnoresABrakeZone(bool follows, bool escapes){
		walker.followplayer = follows;
		walker.isescaper = escapes;
		walker.braking = true;
		walker.gameObject.SendMessage("OnTriggerEnter", BrakeZone());
		Assert.False(walker.braking);
	}
}
