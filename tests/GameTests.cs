/*
 * Checks the card game through the stub engine, where xUnit makes a new instance per test so each
 * test loads a fresh scene from Program.LoadScene. Everything the stub prints is captured, and
 * game time advances in fixed 0.02 s frames. The assertions look at counts of printed lines and at
 * the cards, shadows, GUI texts and component fields left in the scene.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// One class, since the engine's state is shared: each test loads the start's scene and steps game time.
public class GameTests {
	StringWriter printed = new StringWriter();
	cardSelection game;

	public GameTests() {
		// Output is redirected before the scene loads so that every Engine.Log line of the test
		// lands in printed.
		Console.SetOut(printed);
		game = Program.LoadScene();
	}

	void Run(float seconds) {
		for (float t = 0; t < seconds; t += 0.02f)
			Engine.Step(0.02f);
	}

	/// <summary>
	/// Run(0.02f) steps exactly one frame, and Step clears the button at its end, so each click is
	/// seen in one frame only.
	/// </summary>
	void Click(GameObject card) {
		Engine.Click(card.transform.position.x, card.transform.position.z);
		Run(0.02f);
	}

	int Count(string text) => printed.ToString().Split('\n').Count(line => line.Contains(text));

	static GameObject[] Cards() => GameObject.FindGameObjectsWithTag("Cards");

	/// <summary>
	/// The first Renderer under the card's parent, searched on the parent's own components first
	/// and then its children in order, is taken as the card's shadow.
	/// </summary>
	static Renderer Shadow(GameObject card) => (Renderer)card.transform.parent.gameObject.GetComponentsInChildren(typeof(Renderer))[0];

	[Fact]
	public void DealsTenPairsFaceDownOnTheTwentySlots() {
		Run(0.2f);
		GameObject[] cards = Cards();
		Assert.Equal(20, cards.Select(card => card.transform.position.ToString()).Distinct().Count());
		Assert.All(cards.GroupBy(card => card.name), pair => Assert.Equal(2, pair.Count()));
		Assert.All(cards, card => {
			Vector3 place = card.transform.position, shadow = Shadow(card).transform.position;
			// Four columns and five rows give the twenty slots, each holding one card.
			Assert.Contains(place.x, new[] { -1.8f, -0.6f, 0.6f, 1.8f });
			Assert.Contains(place.z, new[] { 0, -1.2f, -2.4f, -3.6f, -4.8f });
			Assert.Equal((place.x, -0.05f, place.z), (shadow.x, shadow.y, shadow.z));
			Assert.EndsWith("(Clone)", card.name);
		});
	}

	[Fact]
	public void ThePreviewShowsEveryCardOnceAtOneSecond() {
		Run(0.9f);
		Assert.Equal(0, Count("plays reveal"));
		Run(0.5f);
		Assert.Equal(20, Count("plays reveal"));
		Assert.All(Cards(), card => Assert.False(Shadow(card).enabled));
		Run(3);
		Assert.Equal(20, Count("plays hide"));
		Assert.All(Cards(), card => Assert.True(Shadow(card).enabled && !card.GetComponent<cardReveal>()));
	}

	[Fact]
	public void ATurnMatchesTwoCardsOfOneNameAndTurnsBackOthers() {
		Run(4);
		GameObject first = Cards()[0];
		GameObject twin = Cards().First(card => card != first && card.name == first.name);
		GameObject other = Cards().First(card => card.name != first.name);
		// Every card slot lies within x -1.8 to 1.8 and z 0 to -4.8, so a click at (5, 5) hits
		// nothing and must play no flip sound.
		Engine.Click(5, 5);
		Run(1);
		Assert.Equal(0, Count("cardFlipUp"));

		Click(first);
		Click(other);
		Run(2);
		Assert.Equal(1, Count("cardFlipDown"));
		Assert.True(Shadow(first).enabled && Shadow(other).enabled && other);

		// Clicking the same card twice must not count as a pair, so cardsLeft stays at 20.
		Click(first);
		Run(0.5f);
		Click(first);
		Run(1);
		Assert.Equal(20, game.cardsLeft);
		int timeLeft = game.timeLeft;
		Click(twin);
		Run(2);
		Assert.False(first || twin);
		Assert.Equal(18, game.cardsLeft);
		// One match adds the time left at that moment to the score, which the score text shows.
		Assert.Equal(timeLeft, game.score);
		Assert.Equal("" + timeLeft, game.scoreGUI.text);
		Assert.Equal(1, Count("matchSound"));
	}

	[Fact]
	public void TheTimeTextCountsDownFrom180() {
		Run(10.5f);
		Assert.Equal("169", game.timeGUI.text);
	}

	[Fact]
	public void MatchingTheLastPairWinsAndEndsTheGame() {
		Run(4);
		foreach (IGrouping<string, GameObject> pair in Cards().GroupBy(card => card.name).ToList()) {
			Click(pair.First());
			Click(pair.Last());
			Run(2);
		}
		Assert.True(game.winGUI.gameObject.active && game);
		Assert.Equal(1, Count("matchSound sounds at pitch 0.5"));
		Run(3);
		// Three seconds after the win the cardSelection component is destroyed, which also ends
		// the loop in Program.Main.
		Assert.False(game || game.loseGUI.gameObject.active);
	}

	[Fact]
	public void RunningOutOfTimeLosesAndEndsTheGame() {
		Run(180);
		Assert.Equal("0", game.timeGUI.text);
		Assert.True(game.loseGUI.gameObject.active && game);
		Run(3);
		Assert.False(game || game.winGUI.gameObject.active);
	}
}
