/*
 * Drives the main menu through text commands, reading results from DATA and the menu's UI objects.
 * It covers panels, the car pedestal, repainting, buying, upgrades, tracks, options, loading a
 * race and the rewarded video.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : Play {
	[Fact]
	public void OnePanelShowsAndTheMoneyTextFollowsData () {
		Do ("setMenuPanel 2");
		Assert.Equal (new [] { false, false, true, false }, menu.uiPanels.Select (p => p.activeSelf));
		data.money = 1234;
		// The label is read only after a short wait, once the menu has had frames to copy
		// data.money into it.
		Do ("wait 0.02");
		Assert.Equal ("1234$", menu.txtMoney.text);
	}

	[Fact]
	public void CarsAreBrowsedOnTheSpinningPedestalAndStepsPastTheEndsAreIgnored () {
		Do ("setMenuPanel 1", "showCar", "wait 1");
		playerCar first = Assert.Single (All<playerCar> ());
		Assert.True (menu.pedestal.activeSelf && menu.upgradesPanel.activeSelf);
		Assert.InRange (first.transform.eulerAngles.y, 40, 50);
		// Stepping back from the first car, and later forward from the last, keeps the same
		// instance, so no car is spawned past either end.
		Do ("reloadCar -1");
		Assert.Same (first, Assert.Single (All<playerCar> ()));
		Do ("reloadCar 1");
		Assert.Equal ("Coupe", Assert.Single (All<playerCar> ()).carName);
		Assert.Equal ("Price: 5000$", menu.txtCarPrice.text);
		Assert.Equal (Color.red, menu.txtCarPrice.color);
		Do ("reloadCar 1");
		playerCar last = Assert.Single (All<playerCar> ());
		Do ("reloadCar 1");
		Assert.Same (last, Assert.Single (All<playerCar> ()));
		Do ("deleteCar");
		Assert.Empty (All<playerCar> ());
		Assert.False (menu.pedestal.activeSelf);
	}

	[Fact]
	public void RepaintStaysWithinTheColoursAndShowsWhenTheCarAppears () {
		Do ("setMenuPanel 1", "showCar", "repaintCar 1", "repaintCar 1", "repaintCar 1");
		// Three forward steps leave the colour index at 2, and a car shown afresh takes its paint
		// from that index.
		Assert.Equal (2, data.carColors [0]);
		Do ("deleteCar", "showCar");
		playerCar shown = Assert.Single (All<playerCar> ());
		Assert.Same (shown.colors [2], shown.rndPaint.material);
	}

	[Fact]
	public void BuyingACarTakesThePriceAndSavesOrOpensTheBrokePanel () {
		data.money = 6000;
		Do ("setMenuPanel 1", "showCar", "reloadCar 1", "buyCar");
		// 6000 minus the Coupe's 5000 leaves 1000, and the purchase is written to plrData.dat at
		// once.
		Assert.Equal (1000, data.money);
		Assert.Equal (1, data.carOwnage [1]);
		Assert.True (File.Exists (Path.Combine (dir, "plrData.dat")));
		Assert.True (menu.selectCarButton.activeSelf);
		// The next car costs more than the 1000 left, so it stays unowned and the broke panel
		// opens.
		Do ("reloadCar 1", "buyCar");
		Assert.Equal (1000, data.money);
		Assert.Equal (0, data.carOwnage [2]);
		Assert.True (menu.brokePanel.activeSelf);
	}

	[Fact]
	public void SelectingACarSetsTheRaceCarAndMovesToTheTracks () {
		Do ("setMenuPanel 1", "showCar", "selectCar");
		Assert.Equal ("Hatch", data.lvlCar);
		Assert.True (menu.uiPanels [3].activeSelf);
		Assert.Empty (All<playerCar> ());
	}

	[Fact]
	public void UpgradesCostMoreEachLevelUpToFullAndNeedTheMoney () {
		data.money = 3500;
		Do ("setMenuPanel 1", "showCar", "upgradePower", "upgradePower", "upgradePower", "upgradePower");
		// Prices rise by 500 a level. Power costs 500, 1000 and 1500, the fourth step is refused
		// at FULL, and the first speed step costs 500, which spends exactly 3500. The next speed
		// step then shows 1000$, and brakes at level 0 stay at 500$ with nothing left to pay.
		Assert.Equal (3, data.carUpgradePower [0]);
		Assert.Equal ("FULL", menu.txtUpPower.text);
		Do ("upgradeSpeed", "upgradeBrakes");
		Assert.Equal (1, data.carUpgradeSpeed [0]);
		Assert.Equal ("1000$", menu.txtUpSpeed.text);
		Assert.Equal (0, data.carUpgradeBrakes [0]);
		Assert.Equal ("500$", menu.txtUpBrakes.text);
		Assert.Equal (0, data.money);
	}

	[Fact]
	public void TracksAreBrowsedAndBoughtForFifteenThousand () {
		Do ("setMenuPanel 3", "showTrack", "reloadTrack -1");
		Assert.Equal ("track0", menu.imgTrack.sprite.name);
		Assert.True (menu.selectTrackButton.activeSelf);
		// Stepping left from track0 stays there, and two steps right stop at track1, the last
		// track.
		Do ("reloadTrack 1", "reloadTrack 1", "buyTrack");
		Assert.Equal ("track1", menu.imgTrack.sprite.name);
		Assert.Equal ("Price: 15000$", menu.txtTrackPrice.text);
		Assert.True (menu.brokePanel.activeSelf);
		data.money = 15000;
		Do ("buyTrack");
		Assert.Equal (new [] { 1, 1 }, data.trackOwnage);
		Assert.Equal (0, data.money);
	}

	[Fact]
	public void OptionsSetMusicSteeringAndTrafficDensity () {
		Do ("music 0.3", "setSteeringMode");
		Assert.Equal (0.3f, menu.GetComponent<AudioSource> ().volume);
		Assert.Equal (0.3f, PlayerPrefs.GetFloat ("optMusic"));
		Assert.Equal ("Tilt", menu.txtOptSteering.text);
		Assert.Equal (1, PlayerPrefs.GetInt ("optSteerMode"));
		foreach (int density in new [] { 1, 2, 3 }) {
			Do ("setTraffic");
			Assert.Equal (density, data.lvlTrafficDensity);
			Assert.Equal ("density" + density, menu.btnTraffic.GetComponent<UnityEngine.UI.Image> ().sprite.name);
		}
	}

	[Fact]
	public void LoadGameGoesThroughLevelloadToTheChosenTrack () {
		// Mode 2 with flow 2 on track 1 gives two lanes and limits of 8 and 7. The levelload scene
		// then hands over to T1 within a tenth of a second.
		Do ("setMenuPanel 1", "showCar", "selectCar", "setGameMode 2", "setFlow 2", "reloadTrack 1", "loadGame");
		Assert.Equal ("levelload", Engine.sceneName);
		Assert.Equal ("roads1", data.lvltrack);
		Assert.Equal ((2, 8, 7), (data.lvlLanes, data.MTF, data.MTB));
		Do ("wait 0.1");
		Assert.Equal ("T1", Engine.sceneName);
		Assert.All (All<road> (), r => Assert.StartsWith ("roads1", r.gameObject.name));
	}

	[Fact]
	public void ARewardedVideoFromTheBrokePanelAddsFiveHundred () {
		Do ("showBrokePanel");
		Assert.True (menu.rewardedButton.activeSelf);
		Do ("showRV");
		Assert.Equal (500, data.money);
		Assert.True (menu.rewardPanelMSG.activeSelf);
		Assert.False (AudioListener.pause);
		// A second visit hides the rewarded button, so the video is offered only once here.
		Do ("showBrokePanel");
		Assert.False (menu.rewardedButton.activeSelf);
	}
}
