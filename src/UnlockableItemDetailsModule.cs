/*
 * Base for a detail card. Initialize stores the item, lets the subclass fill its widgets and sets
 * an optional Button's interactable flag. The card tweens to anchors and destroys itself after
 * moving out.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public abstract class UnlockableItemDetailsModule<T> : Module
{
	public T ItemData;

	Button _Button;

	void Awake()
	{
		// The Button is read in Awake, so a card without one simply skips the interactable step.
		_Button = GetComponent<Button>();
	}

	public void Initialize(T data, bool selectable)
	{
		ItemData = data;
		UpdateValues(ItemData);

		if (_Button != null)
			_Button.interactable = selectable;
	}

	protected abstract void UpdateValues(T data);

	public void TransitionIn(Transform anchor, float duration)
	{
		transform.DOMove(anchor.position, duration);
	}

	public void TransionOut(Transform anchor, float duration)
	{
		transform.DOMove(anchor.position, duration).OnComplete(() => Destroy(gameObject));
	}
}
