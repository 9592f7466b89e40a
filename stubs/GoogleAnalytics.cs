// Stand-in for the analytics client: prints each event hit instead of sending it.
public class GoogleAnalytics {
	public static GoogleAnalytics Client = new GoogleAnalytics();

	public void SendEventHit(string category, string action, string label, int value){
		System.Console.WriteLine("analytics event: " + category + " " + action + " " + label + " " + value);
	}
}
