/*
 * Hooks the InfiniteScroll on the same object so that each time it reports an item object with an
 * index, the Item found under that object is refreshed for that index, and lets the parent
 * ScrollRect scroll without bounds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(InfiniteScroll))]
public class ItemControllerInfinite : UIBehaviour, IInfiniteScrollSetup
{
    public void OnPostSetupItems()
    {
        var infiniteScroll = GetComponent<InfiniteScroll>();
        // Each call adds another listener, so this setup is expected to run once.
        infiniteScroll.onUpdateItem.AddListener(OnUpdateItem);

        ScrollRect scrollRect = GetComponentInParent<ScrollRect>();
        scrollRect.movementType = ScrollRect.MovementType.Unrestricted;
    }

    public void OnUpdateItem(int itemCount, GameObject obj)
    {
        Item item = obj.GetComponentInChildren<Item>();

        // ローカルデータ更新
        item.UpdateItem(itemCount);
    }
}
