/*
 * Adds to the round's money and logs the text only when showtext is set. The coroutine ends on its
 * first step, so the money is added at once.
 */
using UnityEngine;
using System.Collections;

public class missionmanager : MonoBehaviour {
	public int roundmoney=0;

	public void showinfo(string text){
		Debug.Log(text);
	}

	public IEnumerator addroundmoney(int money, GameObject target, bool flag, bool showtext, string text){
		roundmoney+=money;
		if(showtext){
			showinfo(text);
		}
		yield break;
	}
}
