// Stand-in for NGUI, the outside UI kit: the progress bar's value and NGUITools.SetActive.
using UnityEngine;

public class UIProgressBar : MonoBehaviour {
	public float value;
}

public static class NGUITools {
	public static void SetActive(GameObject go, bool state){
		go.SetActive(state);
	}
}
