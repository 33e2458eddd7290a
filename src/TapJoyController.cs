/*
 * Connects to Tapjoy and logs the result of each of its callbacks. Awake attaches a handler to
 * every plugin event, and Start then enables plugin logging and sends the connect request. Each
 * handler only writes a Debug.Log line, so no points are stored or spent here.
 */
using UnityEngine;

public class TapJoyController : MonoBehaviour {
	
	void Awake() {
		
		// The handlers are attached in Awake so they are in place before Start sends the connect
		// request.
		TapjoyPlugin.getTapPointsSucceeded += HandleGetTapPointsSucceeded;
		TapjoyPlugin.getTapPointsFailed += HandleGetTapPointsFailed;
		
		TapjoyPlugin.spendTapPointsSucceeded += HandleSpendTapPointsSucceeded;
		TapjoyPlugin.spendTapPointsFailed += HandleSpendTapPointsFailed;
		
		TapjoyPlugin.awardTapPointsSucceeded += HandleAwardTapPointsSucceeded;
		TapjoyPlugin.awardTapPointsFailed += HandleAwardTapPointsFailed;
		
		TapjoyPlugin.tapPointsEarned += HandleTapPointsEarned;
		
		TapjoyPlugin.connectCallSucceeded += HandleTapjoyConnectSuccess;
		TapjoyPlugin.connectCallFailed += HandleTapjoyConnectFailed;
	}
		
	void Start () {

		TapjoyPlugin.EnableLogging (true);
		// Uses the Android id and secret from PluginsConfiguration. The result arrives through
		// HandleTapjoyConnectSuccess or HandleTapjoyConnectFailed.
		TapjoyPlugin.RequestTapjoyConnect (PluginsConfiguration.tapJoyAndroidId, PluginsConfiguration.tapJoyAndroidSecret);
	}

	public void HandleTapjoyConnectSuccess() {
		Debug.Log ("TapJoy: HandleTapjoyConnectSuccess");
	}
	
	public void HandleTapjoyConnectFailed() {
		Debug.Log ("TapJoy: HandleTapjoyConnectFailed");
	}

	void HandleGetTapPointsSucceeded(int points) {
		Debug.Log ("TapJoy: HandleGetTapPointsSucceeded: " + points);
	}
	
	public void HandleGetTapPointsFailed() {
		Debug.Log ("TapJoy: HandleGetTapPointsFailed");
	}

	public void HandleSpendTapPointsSucceeded (int points) {
		Debug.Log ("TapJoy: HandleSpendTapPointsSucceeded: " + points);
	}
	
	public void HandleSpendTapPointsFailed() {
		Debug.Log ("TapJoy: HandleSpendTapPointsFailed");
	}
	
	public void HandleAwardTapPointsSucceeded() {
		Debug.Log ("TapJoy: HandleAwardTapPointsSucceeded");
	}
	
	public void HandleAwardTapPointsFailed() {
		Debug.Log ("TapJoy: HandleAwardTapPointsFailed");
	}
	
	public void HandleTapPointsEarned(int points) {
		Debug.Log ("TapJoy: CurrencyEarned: " + points);
	}
}
