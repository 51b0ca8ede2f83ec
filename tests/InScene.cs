/*
 * A static constructor hooks scene loading to Program.Build once for the whole process, and each
 * test opens a scene through Open, which sends console output to a fresh StringWriter, loads the
 * scene, steps the host once and waits a tenth of a second. Tests then give commands with
 * Program.Command and check GameObjects, PlayerPrefs or the captured text.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The example's scenes run in this process, where a test reads and sets what the screen doesn't
// show: the stored preferences, and a paid purchase that only a test may hand in.
public class InScene {
	static InScene() {
		SceneManager.sceneLoaded += (scene, mode) => Program.Build(scene.buildIndex);
	}

	static StringWriter Open(int scene) {
		StringWriter output = new StringWriter();
		// Output is redirected before loading, so whatever the scene prints on start is captured
		// too.
		Console.SetOut(output);
		SceneManager.LoadScene(scene);
		Host.Step();
		Program.Command("wait 0.1");
		return output;
	}

	static string Row(int i) {
		// Row 0 with the name Ann and the score 90 reads "Ann 90".
		return GameObject.Find("Name" + i).GetComponent<Text>().text + " " + GameObject.Find("Score" + i).GetComponent<Text>().text;
	}

	[Fact]
	public void LocalTableShowsTheStoredScoresResetsThemAndKeepsTheName() {
		Open(1);
		// Ten scores, highest first, so row 0 should read 90 and row 9 should read 5.
		PlayerPrefsX.SetIntArray("highScores", new[] { 90, 80, 70, 60, 50, 40, 30, 20, 10, 5 });
		PlayerPrefsX.SetStringArray("highNames", Enumerable.Repeat("Ann", 10).ToArray());
		Program.Command("call HighScore PopulateLocalTable");
		Assert.Equal("Ann 90", Row(0));
		Assert.Equal("Ann 5", Row(9));
		Program.Command("call HighScore ResetScores");
		Program.Command("call HighScore PopulateLocalTable");
		Assert.Equal("Player 0", Row(0));
		Program.Command("call HighScore UpdateName Bob");
		Assert.Equal("Bob", PlayerPrefs.GetString("playerName"));
	}

	[Fact]
	public void PaidPurchaseGivesGemsForTheGemProductOnly() {
		StringWriter output = Open(1);
		IAPManager store = GameObject.Find("IAPManager").GetComponent<IAPManager>();
		foreach (string id in new[] { "gem100", "gem500" })
			Assert.Equal(PurchaseProcessingResult.Complete, store.ProcessPurchase(new PurchaseEventArgs(new Product { definition = new ProductDefinition { id = id } })));
		Game.InOrder(output.ToString(), "GameController.gems += 100;", "ProcessPurchase: FAIL. Unrecognized product: 'gem500'");
	}
}
