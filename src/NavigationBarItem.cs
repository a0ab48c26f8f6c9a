/*
 * Base for one entry in a navigation bar. It stores its data item, sets an optional Selectable's
 * interactable flag and tweens to anchors. Moving out destroys the entry once its tween ends.
 */
using DG.Tweening;
using UnityEngine;

public abstract class NavigationBarItem<U> : SelectableElement
{
	public U Data;

	public virtual void Initialize(U data, bool selectable)
	{
		Data = data;

		if (Selectable != null)
			Selectable.interactable = selectable;
	}

	public virtual void TransitionIn(Transform anchor, float duration)
	{
		transform.DOMove(anchor.position, duration);
	}

	public virtual void TransionOut(Transform anchor, float duration)
	{
		transform.DOMove(anchor.position, duration).OnComplete(() => Destroy(gameObject));
	}
}
