/*
 * Runs the matching game. Each frame a mouse click raycasts onto a card; the first pick flips up
 * on its own and the second is compared with it by name. Matched pairs are destroyed and scored,
 * unmatched ones flip back, and play ends with a win screen when no cards remain or a lose screen
 * once the clock passes timeTotal seconds.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class cardSelection : MonoBehaviour {
	public RaycastHit hit;
	public GameObject particlePoof;
	public AudioSource matchSound;
	public AudioSource cardFlipUp;
	public AudioSource cardFlipDown;
	
	public GUIText timeGUI;
	public GUIText scoreGUI;
	public GUITexture winGUI;
	public GUITexture loseGUI;
	
	public GameObject matchOne;
	public GameObject matchTwo;
	
	private GameObject thisShadowPlaneOne;
	private GameObject thisShadowPlaneTwo;
	public object findShadowPlane;
	
	/// <summary>
	/// Must equal the number of cards dealt, since the win fires only when this reaches exactly
	/// zero.
	/// </summary>
	public int cardsLeft = 20;
	public int timeLeft = 180;
	public int timeTotal = 180;
	public int score = 0;
	
	public IEnumerator revealCardOne() {
		matchOne = hit.transform.gameObject;
		findShadowPlane = matchOne.transform.parent.gameObject.GetComponentsInChildren(typeof(Transform));

		foreach (Component comp in (Component[])findShadowPlane) {
		    if (comp.gameObject.name == "shadowPlane(Clone)") {
				thisShadowPlaneOne = comp.gameObject;
		    }
		}

		matchOne.animation.Play("reveal");
		cardFlipUp.Play();
		yield return new WaitForSeconds(0.2f);
		thisShadowPlaneOne.renderer.enabled = false;
		yield return new WaitForSeconds(matchOne.animation["reveal"].length);
	}
	
	public IEnumerator revealCardTwo() {
		matchTwo = hit.transform.gameObject;
		findShadowPlane = matchTwo.transform.parent.gameObject.GetComponentsInChildren(typeof(Transform));

		foreach (Component comp in (Component[])findShadowPlane) {
		    if (comp.gameObject.name == "shadowPlane(Clone)") {
				thisShadowPlaneTwo = comp.gameObject;
		    }
		}
		matchTwo.animation.Play("reveal");
		cardFlipUp.Play();
		yield return new WaitForSeconds(0.2f);
		thisShadowPlaneTwo.renderer.enabled = false;
		
		// A second click on the same card stops here without clearing either selection.
		if (matchOne == matchTwo)
			yield break;
		
		matchTwo.animation.Play("reveal");
		yield return new WaitForSeconds(0.2f);
		thisShadowPlaneTwo.renderer.enabled = false;
			
		yield return new WaitForSeconds(hit.transform.gameObject.animation.clip.length);
		
		// Copies of one prefab share its "(Clone)" name, so equal names mark a pair.
		if (matchOne.name == matchTwo.name) {
			yield return new WaitForSeconds(0.5f);
			
			// Destroy takes effect at the end of the frame, so the positions read below are still
			// valid.
			Destroy(matchOne);
			Destroy(matchTwo);
			cardsLeft = cardsLeft - 2;
			// This reduces to timeLeft: with 150 seconds left, a pair adds 150.
			score += timeTotal - (timeTotal - timeLeft);
			scoreGUI.text = "" + score;
			
			var poofOne = Instantiate(particlePoof, matchOne.transform.position, Quaternion.identity);
			var poofTwo = Instantiate(particlePoof, matchTwo.transform.position, Quaternion.identity);
			
			matchSound.Play();
	
			Destroy(poofOne, 3.5f);
			Destroy(poofTwo, 3.5f);
		}
		else {	
			yield return new WaitForSeconds(0.5f);
			
			matchOne.animation.Play("hide");
			matchTwo.animation.Play("hide");
			cardFlipDown.Play();
			yield return new WaitForSeconds(matchTwo.animation["hide"].length /1.2f);
			thisShadowPlaneOne.renderer.enabled = true;
			thisShadowPlaneTwo.renderer.enabled = true;
		}
		matchOne = null;
		matchTwo = null;
	}
	
	public IEnumerator gameWon() {
		winGUI.gameObject.active = true;
		matchSound.pitch = 0.5f;
		matchSound.Play();
		yield return new WaitForSeconds(3);
		
		// Removing the component also stops its Start loop.
		Destroy(this);
	}
	
	public IEnumerator gameLost() {
		loseGUI.gameObject.active = true;
		yield return new WaitForSeconds(3);
		
		Destroy(this);
	}
	
	public IEnumerator Start () {
		while (true) {
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		
			if (Input.GetMouseButtonDown (0) && Physics.Raycast (ray, out hit, 100)) {
				if (!matchOne) {
					// Not awaited, so the loop keeps reading clicks for the second pick.
					StartCoroutine(revealCardOne());
				}
				else {
					// Awaited, so clicks are ignored while the pair is compared and settled.
					yield return StartCoroutine(revealCardTwo());
					
					if (cardsLeft == 0)
						yield return StartCoroutine(gameWon());
				}
			}
				
			// Time.time counts from the start of the game, so the countdown is not measured from
			// when this component starts.
			timeLeft = (int)(timeTotal - Time.time);
			timeGUI.text = "" + timeLeft;
			
			if (timeLeft <= 0)
				yield return StartCoroutine(gameLost());
			
			yield return null;
		}
	}
}
