/*
 * Rebuilds the item list on each activation. Every child of ItemContainer is destroyed, one
 * ItemPrefab is created for each entry from GetNavigationItemData, and one frame later the first
 * enabled Selectable gets focus. Setting SelectionEnabled also waits a frame before it sets every
 * Button's interactable flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public abstract class NavigationBarModule<T, U> : Module where T : NavigationBarItem<U>
{
	public T ItemPrefab;
	public Transform ItemContainer;

	private bool _SelectionEnabled;

	public bool SelectionEnabled
	{
		get
		{
			return _SelectionEnabled;
		}
		set
		{
			_SelectionEnabled = value;

			StartCoroutine(SetItemsActive(value));
		}
	}

	protected override void OnActivated()
	{
		Clear();
		Populate();
		base.OnActivated();

		StartCoroutine(SelectFirst());
	}

	IEnumerator SelectFirst()
	{
		// Destroy only removes objects at the end of the frame, so this wait keeps the old items
		// out of the search.
		yield return new WaitForEndOfFrame();

		foreach (var selectable in ItemContainer.GetComponentsInChildren<Selectable>())
		{
			// Disabled selectables, such as entries for locked items, are skipped.
			if (selectable.enabled)
			{
				EventSystem.current.GetComponent<EventSystem>().SetSelectedGameObject(selectable.gameObject);
				break;
			}
		}
	}

	IEnumerator SetItemsActive(bool active)
	{
		yield return new WaitForEndOfFrame();

		foreach (var item in ItemContainer.GetComponentsInChildren<Button>())
			item.interactable = active;
	}

	protected abstract List<U> GetNavigationItemData();

	protected virtual void Clear()
	{
		foreach (Transform child in ItemContainer)
			Destroy(child.gameObject);
	}

	protected virtual void Populate()
	{
		foreach (var item in GetNavigationItemData())
		{
			Create(item);
		}
	}

	void Create(U data)
	{
		var go = Instantiate(ItemPrefab, ItemContainer) as T;
		go.Initialize(data, true);
	}
}
