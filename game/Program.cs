// The start: builds the scene that the scripts expect, then runs the frame loop in real time.
// A line "x z" on standard input clicks the board there.
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

public static class Program {
	/// <summary>
	/// Each call starts from an empty scene, because Engine.Reset clears the stub's object,
	/// coroutine and destroy lists and sets Time.time back to 0, so every test can load the scene
	/// afresh.
	/// </summary>
	public static cardSelection LoadScene() {
		Engine.Reset();
		GameObject allCards = new GameObject("allCards");
		// The ten tagged cards sit under one parent at x = 0, 2, ..., 18 and z = 10, and each gets
		// "reveal" and "hide" clips of 0.5 s, with the reveal clip also set as the default clip.
		for (int i = 0; i < 10; i++) {
			GameObject card = new GameObject("card" + i);
			card.tag = "Cards";
			card.transform.position = new Vector3(i * 2, 0, 10);
			card.transform.parent = allCards.transform;
			Animation animation = card.AddComponent<Animation>();
			animation.clip = new AnimationClip { length = 0.5f };
			animation.AddClip(animation.clip, "reveal");
			animation.AddClip(new AnimationClip { length = 0.5f }, "hide");
			card.AddComponent<BoxCollider>();
			card.AddComponent<cardReveal>();
		}
		GameObject shadowPlane = new GameObject("shadowPlane");
		shadowPlane.AddComponent<Renderer>();

		GameObject game = new GameObject("game");
		cardGenerator generator = game.AddComponent<cardGenerator>();
		generator.allCards = allCards;
		generator.parentObject = new GameObject("parentObject");
		generator.shadowPlane = shadowPlane;
		cardSelection selection = game.AddComponent<cardSelection>();
		selection.particlePoof = new GameObject("particlePoof");
		selection.matchSound = new GameObject("matchSound").AddComponent<AudioSource>();
		selection.cardFlipUp = new GameObject("cardFlipUp").AddComponent<AudioSource>();
		selection.cardFlipDown = new GameObject("cardFlipDown").AddComponent<AudioSource>();
		selection.timeGUI = new GameObject("timeGUI").AddComponent<GUIText>();
		selection.scoreGUI = new GameObject("scoreGUI").AddComponent<GUIText>();
		// Both end screens start inactive, and the stub logs "name shown" only when one is
		// switched on.
		selection.winGUI = HiddenTexture("winGUI");
		selection.loseGUI = HiddenTexture("loseGUI");

		GameObject camera = new GameObject("Main Camera");
		camera.transform.position = new Vector3(0, 10, 0);
		// The Camera constructor makes this Camera.main, and its height of 10 becomes the y of
		// every ray that ScreenPointToRay builds.
		camera.AddComponent<Camera>();
		return selection;
	}

	static GUITexture HiddenTexture(string name) {
		GameObject gui = new GameObject(name);
		gui.active = false;
		return gui.AddComponent<GUITexture>();
	}

	public static void Main() {
		cardSelection game = LoadScene();
		// ReadLine runs on a worker task so frames keep stepping while no input arrives, and a new
		// read starts only after the last one completes; at end of input the result is null, so no
		// further read starts and the loop keeps stepping without clicks.
		Task<string> typed = Task.Run(System.Console.ReadLine);
		Stopwatch clock = Stopwatch.StartNew();
		// The loop ends once the cardSelection component is destroyed, since the implicit bool of
		// Object is false for a destroyed object.
		while (game) {
			Thread.Sleep(20);
			if (typed.IsCompleted && typed.Result != null) {
				string[] xz = typed.Result.Split(' ');
				float x, z;
				// Only two space-separated numbers count, so "0.6 -1.2" clicks x 0.6, z -1.2, and
				// any other line is ignored.
				if (xz.Length == 2 && float.TryParse(xz[0], out x) && float.TryParse(xz[1], out z))
					Engine.Click(x, z);
				typed = Task.Run(System.Console.ReadLine);
			}
			// Game time advances by the real time since the last step, about 20 ms plus that
			// frame's own work, and the restart right after keeps any time from being counted
			// twice.
			Engine.Step((float)clock.Elapsed.TotalSeconds);
			clock.Restart();
		}
	}
}
