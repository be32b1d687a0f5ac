/*
 * Sets the parent ScrollRect to unbounded movement and registers no update listener. OnUpdateItem
 * fills items only until OnPostSetupItems has run, after which items keep the data they already
 * have.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(InfiniteScroll))]
public class ItemControllerLoop : UIBehaviour, IInfiniteScrollSetup {
    private bool isSetuped = false; 

    public void OnPostSetupItems() {
        ScrollRect scrollRect = GetComponentInParent<ScrollRect>();
        scrollRect.movementType = ScrollRect.MovementType.Unrestricted;
        isSetuped = true;
    }

    public void OnUpdateItem(int itemCount, GameObject obj) {
        // セットアップ後は更新しない
        if (isSetuped) {
            return;
        }

        Item item = obj.GetComponentInChildren<Item>();
        item.UpdateItem(itemCount);
    }
}
