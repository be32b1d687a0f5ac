// Stand-in for the uGUI InfiniteScroll asset and its sample Item: a vertical list that recycles a few item copies as its content moves.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>Components beside an InfiniteScroll that fill its items.</summary>
public interface IInfiniteScrollSetup
{
	void OnPostSetupItems();
	void OnUpdateItem(int itemCount, GameObject obj);
}

/// <summary>
/// Sits on the scroll content. Start makes instantateItemCount copies of itemBase, ItemScale apart downwards, lets every
/// IInfiniteScrollSetup fill them, then calls OnPostSetupItems. When the content has moved a whole item, the copy that left
/// the view goes to the other end and onUpdateItem reports its new number.
/// </summary>
public class InfiniteScroll : UIBehaviour
{
	public class OnItemChangeEvent : UnityEvent<int, GameObject> { }

	public RectTransform itemBase;
	public int instantateItemCount = 9;
	public float ItemScale = 100;
	public OnItemChangeEvent onUpdateItem = new OnItemChangeEvent();

	readonly LinkedList<GameObject> mItems = new LinkedList<GameObject>();
	int mFirstNo;

	void Start()
	{
		itemBase.gameObject.SetActive(false);
		IInfiniteScrollSetup[] setups = GetComponents<IInfiniteScrollSetup>();
		for (int i = 0; i < instantateItemCount; i++)
		{
			GameObject item = Instantiate(itemBase.gameObject, transform);
			item.SetActive(true);
			item.name = "Item" + i;
			Place(item, i);
			mItems.AddLast(item);
			foreach (IInfiniteScrollSetup setup in setups) setup.OnUpdateItem(i, item);
		}
		foreach (IInfiniteScrollSetup setup in setups) setup.OnPostSetupItems();
	}

	void Update()
	{
		// Scrolling down raises the content, so the first item in view is number y / ItemScale.
		float scroll = ((RectTransform)transform).anchoredPosition.y;
		while (mItems.Count > 0 && scroll > (mFirstNo + 1) * ItemScale)
		{
			GameObject item = mItems.First.Value;
			mItems.RemoveFirst();
			mItems.AddLast(item);
			Place(item, mFirstNo + mItems.Count);
			onUpdateItem.Invoke(mFirstNo + mItems.Count, item);
			mFirstNo++;
		}
		while (mItems.Count > 0 && scroll < mFirstNo * ItemScale)
		{
			GameObject item = mItems.Last.Value;
			mItems.RemoveLast();
			mItems.AddFirst(item);
			mFirstNo--;
			Place(item, mFirstNo);
			onUpdateItem.Invoke(mFirstNo, item);
		}
	}

	void Place(GameObject item, int no)
	{
		((RectTransform)item.transform).anchoredPosition = new Vector2(0, -ItemScale * no);
	}
}

/// <summary>The sample's list row: shows its number on its Text.</summary>
public class Item : MonoBehaviour
{
	public Text uiText;

	public void UpdateItem(int count)
	{
		uiText.text = count.ToString();
	}
}
