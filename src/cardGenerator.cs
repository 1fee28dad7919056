/*
 * Lays out a memory-game board when the scene starts. It shuffles the objects tagged "Cards" and
 * the twenty board positions, then builds one card assembly per position: a parent holding a card
 * copy and a shadow copy. Squares j and j+1, for an even j, copy the same shuffled card, so each
 * of the first ten cards appears twice on random squares.
 */
using UnityEngine;

[System.Serializable]
public class cardGenerator : MonoBehaviour {
	/// <summary>
	/// Twenty positions in a four-by-five grid, 1.2 units apart; uniqueCard[j/2] needs at least ten
	/// tagged objects to cover them.
	/// </summary>
	public UnityScript.Lang.Array cardLocations = new UnityScript.Lang.Array(new object[] {
											new Vector3(-1.8f, 0, 0),
											new Vector3(-0.6f, 0, 0),
											new Vector3(0.6f, 0, 0),
											new Vector3(1.8f, 0, 0),
											new Vector3(-1.8f, 0, -1.2f),
											new Vector3(-0.6f, 0, -1.2f),
											new Vector3(0.6f, 0, -1.2f),
											new Vector3(1.8f, 0, -1.2f),
											new Vector3(-1.8f, 0, -2.4f),
											new Vector3(-0.6f, 0, -2.4f),
											new Vector3(0.6f, 0, -2.4f),
											new Vector3(1.8f, 0, -2.4f),
											new Vector3(-1.8f, 0, -3.6f),
											new Vector3(-0.6f, 0, -3.6f),
											new Vector3(0.6f, 0, -3.6f),
											new Vector3(1.8f, 0, -3.6f),
											new Vector3(-1.8f, 0, -4.8f),
											new Vector3(-0.6f, 0, -4.8f),
											new Vector3(0.6f, 0, -4.8f),
											new Vector3(1.8f, 0, -4.8f)});
	
	public GameObject allCards;
	public GameObject parentObject;
	public GameObject shadowPlane;
	/// <summary>
	/// Swap temporary shared by both shuffles.
	/// </summary>
	public object usedCardLocation;
	public UnityScript.Lang.Array uniqueCard = new UnityScript.Lang.Array();
	
	public void Start () {
		uniqueCard = GameObject.FindGameObjectsWithTag("Cards");
		for (int i = 0; i <= uniqueCard.length-1; i++) {
			// Fisher-Yates step: the int overload of Random.Range excludes its upper bound, so
			// index i swaps with a random index from i to the end.
			int randomCard = Random.Range(i, uniqueCard.length);
			usedCardLocation = uniqueCard[i];
			uniqueCard[i] = uniqueCard[randomCard];
			uniqueCard[randomCard] = usedCardLocation;
		}
		for (int j = 0; j <= cardLocations.length-1; j++) {
			int randomNumber = Random.Range(j, cardLocations.length);
			usedCardLocation = cardLocations[j];
			cardLocations[j] = cardLocations[randomNumber];
			cardLocations[randomNumber] = usedCardLocation;
			
            // j/2 pairs the squares: j=4 and j=5 both copy uniqueCard[2].
            GameObject card = (GameObject)Instantiate((Object)uniqueCard[j/2], new Vector3 (0,0,0), Quaternion.identity);
			// Card, shadow and parent are all made at the origin, so after parenting, moving the
			// parent keeps the shadow 0.05 below the card.
			GameObject shadow = (GameObject)Instantiate(shadowPlane, new Vector3 (0, -0.05f, 0), Quaternion.identity);
			GameObject thisCard = (GameObject)Instantiate(parentObject, new Vector3 (0,0,0), Quaternion.identity);
			
			card.transform.parent = thisCard.transform;
			shadow.transform.parent = thisCard.transform;
			
			thisCard.transform.position = (Vector3)cardLocations[j];
		}
		// allCards is removed a tenth of a second later, after every copy has been made.
		Destroy(allCards, 0.1f);
	}
}
