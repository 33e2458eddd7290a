/*
 * Frees memory by collecting garbage and unloading unused assets, then loads scene levelToLoad
 * after a two-second wait.
 */
using UnityEngine;
using System.Collections;

public class Loader : MonoBehaviour
{
	public static int levelToLoad = 0;
	
	void Start()
	{
		System.GC.Collect();
		System.GC.WaitForPendingFinalizers();
		Resources.UnloadUnusedAssets();
		StartCoroutine(DelayedLoad());
	}

	IEnumerator DelayedLoad()
	{
		yield return new WaitForSeconds(2);
		Application.LoadLevel(levelToLoad);
	}
}
