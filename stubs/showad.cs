// Stand-in for the ad service: shows no ad, only prints that one was asked for.
public class showad {
	public static void showadvertising(){
		System.Console.WriteLine("ad asked for (no ad shown)");
	}
}
