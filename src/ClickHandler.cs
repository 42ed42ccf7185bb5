/*
 * Re-raises a pointer click as a serialized UnityEvent carrying this GameObject, so listeners know
 * which object was clicked.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class ClickHandler : MonoBehaviour, IPointerClickHandler {

	[SerializeField] ClickEvent clickHandler;
	public void OnPointerClick(PointerEventData eventData) {
		clickHandler.Invoke(this.gameObject);
	}

	public void AddClickHandler(UnityAction<GameObject> handler) {
		clickHandler.AddListener(handler);
	}

	[System.Serializable]
	public class ClickEvent : UnityEvent<GameObject> { }
}
