/*
 * Turns a single-finger swipe into a garage selection: the start position is stored when the touch
 * begins, and when it ends the normalized displacement is tested, a mostly horizontal swipe left
 * selecting the next item and right the previous.
 */
using UnityEngine;

public class MiniGestureRecognizer : MonoBehaviour {

	public GarageController garage;
	private Vector2 firstPressPos;
	private Vector2 secondPressPos;
	private Vector2 currentSwipe;
	
	// Update is called once per frame
	void Update () {
		if(Input.touches.Length > 0) {
			Touch t = Input.GetTouch(0);
			if(t.phase == TouchPhase.Began) {
				firstPressPos = new Vector2(t.position.x, t.position.y);
			}
			if(t.phase == TouchPhase.Ended) {
				secondPressPos = new Vector2(t.position.x, t.position.y);
				
				currentSwipe = new Vector3(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);
				currentSwipe.Normalize();
				
				// After normalizing, |y| below 0.5 keeps the swipe within about 30 degrees of
				// horizontal; a tap with no movement normalizes to zero and triggers neither call.
				if(currentSwipe.x < 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f) {
					garage.SelectNext();
				}
				
				if(currentSwipe.x > 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f) {
					garage.SelectPrev();
				}					
			}
		}
	}
}
