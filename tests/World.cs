using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The tests share static state (objects, time, saves), so they must not run in parallel. Time.time
/// is not reset between them.
/// </summary>
static class World {
	// An empty level, saves of its own and no wanted level; the levels as the example registers them.
	public static void Reset(){
		// A new temp file per reset keeps saves from leaking between tests.
		PlayerPrefs.path = Path.GetTempFileName();
		gamedata.wantedlvl = 0;
		Application.levels["loading"] = Scenes.Loading;
		Application.levels["game"] = Scenes.Game;
		Application.levels["empty"] = () => {};
		Application.LoadLevel("empty");
	}
}
