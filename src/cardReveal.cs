/*
 * Gives a freshly dealt card a short preview: after one second it flips up and hides its shadow,
 * holds, flips back, restores the shadow, then removes this component.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class cardReveal : MonoBehaviour {
	private GameObject thisShadowPlane;

	public IEnumerator Start() {
		foreach (Component comp in transform.parent.gameObject.GetComponentsInChildren(typeof(Transform))) {
		    // Instantiate names copies with a "(Clone)" suffix, so this finds the shadow made
		    // alongside this card.
		    if (comp.gameObject.name == "shadowPlane(Clone)") {
				thisShadowPlane = comp.gameObject;
		    }
		}
		yield return StartCoroutine("reveal");
		Destroy(this);
	}
	
	public IEnumerator reveal () {
		yield return new WaitForSeconds(1);
		animation.Play("reveal");
		yield return new WaitForSeconds(0.2f);
		thisShadowPlane.renderer.enabled = false;
		yield return new WaitForSeconds(animation["reveal"].length);
		yield return new WaitForSeconds(1.5f);
		animation.Play("hide");
		// The shadow returns before the hide clip ends, at its length divided by 1.2.
		yield return new WaitForSeconds(animation["hide"].length / 1.2f);
		thisShadowPlane.renderer.enabled = true;
	}
}
