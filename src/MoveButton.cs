/*
 * Pushes a button's content down by moveY while pressed, and returns it to its local origin on
 * release, pointer exit or deselect.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MoveButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, IDeselectHandler {
	public Transform content;
	public float moveY;
	void Start () {
	
	}
	
	public void OnPointerDown (PointerEventData eventData) {
		// Assigns the offset rather than adding to it, so repeated presses never push it further.
		content.localPosition = Vector2.down * moveY;
	}
	
	public void OnPointerUp (PointerEventData eventData) {
		content.localPosition = Vector2.zero;
	}

	public void OnPointerEnter (PointerEventData eventData) {
	}

	public void OnDeselect(BaseEventData data) {
		content.localPosition = Vector2.zero;
	}
	
	public void OnPointerExit (PointerEventData eventData) {
		content.localPosition = Vector2.zero;

	}
}
