// The start: plays the host's part for the game's scripts on the Unity stand-in.
// It builds the two scenes, loads "loading", runs the loop and prints what happens.
using System;
using UnityEngine;

/// <summary>
/// Builds the example's two levels in code. Game stores the runners it makes in walker and police,
/// so Program and RunnerTests can reach them after the level loads.
/// </summary>
public static class Scenes {
	public static SmartAIPerson2_2 walker, police;

	public static void Loading(){
		new GameObject("loading").AddComponent<loading>();
	}

	public static void Game(){
		GameObject player = new GameObject("player");
		// Engine.Run moves each active rigidbody by velocity times deltaTime, so the player gains
		// 30 on z each second, which is 0.6 per 0.02 s step.
		player.AddComponent<Rigidbody>().velocity = new Vector3(0, 0, 30);
		player.AddComponent<Drivetrain>();
		// RunnerTests finds the spawners by these two names.
		new GameObject("WaydirectionsL").AddComponent<spawncar>();
		new GameObject("WaydirectionsR").AddComponent<spawncar>();
		new GameObject("missionmanager").AddComponent<missionmanager>();
		new GameObject("wantedbar").AddComponent<UIProgressBar>();
		GameObject way = new GameObject("way");
		// These are the four corners of a 4 by 4 square. They become children of "way" in this
		// order, which is the order Transform enumerates them.
		foreach(Vector3 point in new[] { new Vector3(8, 0, 40), new Vector3(12, 0, 40), new Vector3(12, 0, 44), new Vector3(8, 0, 44) }){
			GameObject waypoint = new GameObject("waypoint");
			waypoint.transform.position = point;
			waypoint.transform.parent = way.transform;
		}
		walker = Runner(new Vector3(8, 0, 40), way);
		police = Runner(new Vector3(6, 0, 10), way);
		// The police runner starts 30 lower on z than the walker, with its light and smoke off.
		police.ispolice = true;
		police.policelight = new GameObject("policelight");
		police.policelight.SetActive(false);
		police.smoke = new GameObject("smoke");
		police.smoke.SetActive(false);
	}

	static SmartAIPerson2_2 Runner(Vector3 position, GameObject way){
		GameObject runner = new GameObject("person");
		runner.transform.position = position;
		// Each component added here is one that Component's shortcuts (collider, rigidbody,
		// animation, audio) look up, and they return null without it. CharacterController counts
		// as the collider.
		runner.AddComponent<CharacterController>();
		runner.AddComponent<Rigidbody>();
		runner.AddComponent<Animation>();
		runner.AddComponent<AudioSource>();
		SmartAIPerson2_2 person = runner.AddComponent<SmartAIPerson2_2>();
		person.way = way;
		return person;
	}

	// What the game's spawner does with a runner that it puts on the road.
	public static void Hand(SmartAIPerson2_2 runner, bool left){
		runner.justspawned(left);
		runner.spawnmanger.currentcars++;
		if(runner.ispolice){
			runner.spawnmanger.currentpolice++;
		}
		runner.updatewaypoints(0);
	}
}

public static class Program {
	public static void Main(){
		// LoadLevel calls levels[name], so both names must be registered before the first load.
		Application.levels["loading"] = Scenes.Loading;
		Application.levels["game"] = Scenes.Game;
		Console.WriteLine(PlayerPrefs.GetInt("firstload") == 1 ? "later launch" : "first launch");
		Application.LoadLevel("loading");
		// Steps the engine until the loading script switches to "game"; nothing else ends this
		// loop.
		while(Application.loadedLevelName != "game"){
			Engine.Run(Time.deltaTime);
		}
		Console.WriteLine("loaded \"game\" at " + Time.time.ToString("F1") + " s");
		// Runs one step first, so Engine.Run calls each new behaviour's Start before the runners
		// are handed on.
		Engine.Run(Time.deltaTime);
		Scenes.Hand(Scenes.walker, true);
		Scenes.Hand(Scenes.police, false);
		for(int second = 1; second <= 6; second++){
			Engine.Run(1);
			Console.WriteLine(second + " s: player " + GameObject.Find("player").transform.position
				+ " | runner " + Show(Scenes.walker) + " | police " + Show(Scenes.police) + " follows " + Scenes.police.followplayer
				+ " | wanted " + gamedata.wantedlvl + " | round money " + GameObject.Find("missionmanager").GetComponent<missionmanager>().roundmoney);
		}
	}

	static string Show(SmartAIPerson2_2 runner){
		return runner.gameObject.activeSelf ? runner.transform.position + " waypoint " + runner.currentWaypoint : "off the road";
	}
}
