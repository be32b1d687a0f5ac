/*
 * Limits the scroll list to max entries. Setup sizes the content height to hold exactly max items
 * and uses elastic scrolling, and updates for indices outside 0..max-1 hide the item object
 * instead of filling it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(InfiniteScroll))]
public class ItemControllerLimited : UIBehaviour, IInfiniteScrollSetup
{
    [SerializeField]
    [Range(1, 999)]
    private int max = 30;

    public void OnPostSetupItems()
    {
        var infiniteScroll = GetComponent<InfiniteScroll>();
        infiniteScroll.onUpdateItem.AddListener(OnUpdateItem);

        var scrollRect = GetComponentInParent<UnityEngine.UI.ScrollRect>();
        scrollRect.movementType = UnityEngine.UI.ScrollRect.MovementType.Elastic;

        RectTransform rectTransform = GetComponent<RectTransform>();
        Vector2 delta = rectTransform.sizeDelta;
        // Content height is item size times count: ItemScale 100 with max 30 gives 3000.
        delta.y = infiniteScroll.ItemScale * max;
        rectTransform.sizeDelta = delta;
    }

    public void OnUpdateItem(int itemCount, GameObject obj)
    {
        // With max 30, index 30 or -1 is hidden; a shown object is reactivated below, since an
        // earlier update may have hidden it.
        if (itemCount < 0 || itemCount >= max)
        {
            obj.SetActive(false);
            return;
        }

        obj.SetActive(true);
        Item item = obj.GetComponentInChildren<Item>();

        // ローカルデータ更新
        item.UpdateItem(itemCount);
    }
}
