/*
 * Starts the Heyzap ad service, fetches video and rewarded ads, and uses a display listener to
 * track whether a rewarded ad is ready. A completed rewarded ad adds 500 to the shared money in
 * DATA and shows the reward panel if one is assigned.
 */
using UnityEngine;
using Heyzap;

public class adManager : MonoBehaviour {
public static adManager ADS;
public GameObject rewardPanelMSG;
public bool rvReady;

void Awake () {
	ADS = this;
	HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS);	
}

void Start () {
	HZVideoAd.Fetch();
	HZIncentivizedAd.Fetch();
	
	// Set a listener to handle Video Ad display events
	HZIncentivizedAd.AdDisplayListener listener = delegate(string adState, string adTag) {
		if ( adState.Equals("show")) {
			rvReady = false;
		}
		if ( adState.Equals("hide")) {
			rvReady = false;
		}
		if ( adState.Equals("click")) {
			rvReady = false;
		}
		if ( adState.Equals("failed")) {
			rvReady = false;
		}
		if ( adState.Equals("available")) {
			rvReady = true;	
		}
		if ( adState.Equals("fetch_failed")) {
			rvReady = false;
		}
		if ( adState.Equals("audio_starting")) {
			AudioListener.pause = true;
		}
		if ( adState.Equals("audio_finished")) {
			AudioListener.pause = false;
		}
		if ( adState.Equals("incentivized_result_complete")) {
			DATA.gameData.money += 500;
			if (rewardPanelMSG != null) {
				rewardPanelMSG.SetActive(true);
			}
			rvReady = false;
		}
		if ( adState.Equals("incentivized_result_incomplete")) {
			rvReady = false;
		}
	};
	HZIncentivizedAd.SetDisplayListener(listener);
}

}
