/*
 * Checks what startup leaves in place, using a fresh temporary folder from the Play base class. It
 * covers options kept in PlayerPrefs, the binary save file plrData.dat, screenshots and quitting.
 * Each test changes state and then calls Game.Boot again on the same folder to show what survives
 * a restart.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

public class BootTests : Play {
	[Fact]
	public void BootKeepsDataAndAdsAndOpensTheMenu () {
		Assert.Equal ("menu", Engine.sceneName);
		// The data holder and the ad manager share one GameObject, and that object also carries
		// gameLoad.
		Assert.Same (DATA.gameData.gameObject, adManager.ADS.gameObject);
		Assert.True (DATA.gameData.gameObject.GetComponent<gameLoad> ());
		Assert.Contains ("txtMoney: 0$", Game.View ());
	}

	[Fact]
	public void OptionsAreSetOnTheFirstRunAndReadBackLater () {
		Assert.Equal (0.8f, data.optMusic);
		Assert.Equal ("Touch", menu.txtOptSteering.text);
		PlayerPrefs.SetFloat ("optMusic", 0.3f);
		PlayerPrefs.SetInt ("optSteerMode", 1);
		Game.Boot (dir);
		Assert.Equal (0.3f, menu.sldMusic.value);
		Assert.Equal ("Tilt", menu.txtOptSteering.text);
	}

	[Fact]
	public void ProgressIsSavedInTheBackgroundAndAShortSaveIsPadded () {
		data.money = 700;
		data.carOwnage = new [] { 1, 1 };
		data.carUpgradePower = new [] { 2, 0 };
		data.trackOwnage = new [] { 1 };
		Do ("background");
		Game.Boot (dir);
		Assert.Equal (700, data.money);
		// The save held two cars and one track, so loading pads the car arrays to ten entries and
		// the track array to two, filling with zeros.
		Assert.Equal (new [] { 1, 1, 0, 0, 0, 0, 0, 0, 0, 0 }, data.carOwnage);
		Assert.Equal (new [] { 2, 0, 0, 0, 0, 0, 0, 0, 0, 0 }, data.carUpgradePower);
		Assert.Equal (new [] { 1, 0 }, data.trackOwnage);
	}

	[Fact]
	public void ASaveHoldingAnotherTypeIsRefused () {
		using (FileStream f = File.Create (Path.Combine (dir, "plrData.dat"))) {
			new BinaryFormatter ().Serialize (f, new List<int> { 9000 });
		}
		// Boot reports a refused file on the console, so output is captured here, and the original
		// writer is restored in finally even if Boot throws.
		TextWriter console = Console.Out;
		var log = new StringWriter ();
		Console.SetOut (log);
		try {
			Game.Boot (dir);
		} finally {
			Console.SetOut (console);
		}
		Assert.Contains ("Unexpected type in save file", log.ToString ());
		Assert.Equal (0, data.money);
		Assert.Equal ("menu", Engine.sceneName);
	}

	[Fact]
	public void SpaceWritesNumberedScreenshots () {
		// Each press writes a new file, numbered from 0.
		Do ("key space", "key space");
		Assert.True (File.Exists (Path.Combine (dir, "Screenshot0.png")));
		Assert.True (File.Exists (Path.Combine (dir, "Screenshot1.png")));
	}

	[Fact]
	public void QuitSavesTheProgress () {
		data.money = 1234;
		Do ("quitGame");
		Assert.True (Engine.quit);
		Game.Boot (dir);
		Assert.Equal (1234, data.money);
	}
}
