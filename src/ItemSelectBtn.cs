/*
 * Shows one item as a selectable button. SetData puts a small copy of the item inside the button
 * frame and wires the frame click to a callback with the button and item numbers. It also shows a
 * lock background for locked items and a fade for items with no copies left to use. OnEnable
 * repeats the fade check, so the fade matches the save data each time the button is shown again.
 */
using UnityEngine;

public class ItemSelectBtn : MonoBehaviour
{
    public delegate void BtnCallBack(int _no, int _itemNo);

    private float ITEM_SIZE_CORR = 150;

    [SerializeField, Header("フレーム")]
    private tk2dButtonController frame;
    [SerializeField, Header("鍵背景")]
    private GameObject lockObjBack;
    [SerializeField, Header("鍵")]
    private tk2dSprite lockObj;
    [SerializeField, Header("色違いマーク")]
    private GameObject objOtherColorMark;
    [SerializeField, Header("使用可能が0のときのフェード")]
    private tk2dSprite noUseFade;

    private int btnNo;
    private int itemNo;

    private Mesh batMesh;
    private Material batMaterial;
    private ItemData itemObj;
    private bool isUnlock = false;
    private bool isOtherColor = false;

    private ItemSelectBtn.BtnCallBack btnCallBack;

    void OnEnable()
    {
        // Item 0 and locked items never get the fade. For other items the fade shows when owned
        // minus used is zero or less; for example, have 2 and used 2 gives 0, so the fade shows.
        // The exception is the item GetSelectItemNo(0) returns, which is never faded.
        if (itemNo != 0)
        {
            if (isUnlock == true)
            {
                if (GameSaveData.GetItemHaveNum(itemNo) - GameSaveData.GetItemUseNum(itemNo) <= 0)
                    noUseFade.gameObject.SetActive(true);
                else
                    noUseFade.gameObject.SetActive(false);

                if (itemNo == GetSelectItemNo(0))
                    noUseFade.gameObject.SetActive(false);
            }
            else
                noUseFade.gameObject.SetActive(false);
        }
        else
            noUseFade.gameObject.SetActive(false);
    }

    /// <summary>
    /// データ設定
    /// </summary>
    public void SetData(int _no, int _itemNo,ItemSelectBtn.BtnCallBack _btnCallBack, bool _unlock)
    {
        //アイテムオブジェクト作成
        if (itemObj != null) Destroy(itemObj.gameObject);
        // The previous item copy is destroyed first, so repeated SetData calls leave only one
        // copy. The new copy sits in the frame at local z -1 and scale 0.4.
        itemObj = SingletonCustom<ItemListManager>.Instance.InstantiateObj(_itemNo, transform.position, Quaternion.identity);
        itemObj.transform.parent = frame.transform;
        itemObj.transform.SetLocalPositionZ(-1);
        itemObj.transform.SetLocalScale(0.4f, 0.4f, 0.4f);

        btnNo = _no;
        this.itemNo = _itemNo;
        this.isUnlock = _unlock;

        // Clearing the frame's click events before adding one keeps handlers from stacking across
        // calls. The handler reads btnNo and itemNo when clicked, so it reports the values from
        // the latest SetData.
        frame.RemoveClickEvent();
        frame.AddClickEvent(
            () =>
            {
                _btnCallBack(btnNo, this.itemNo);
            }
            );
        lockObjBack.gameObject.SetActive(!_unlock);

        // Items with an entry in ITEM_REWORD_UNLOCK_DESC get a yellow lock tint; the lock color is
        // not set here for other items.
        if (GameDataParams.ITEM_REWORD_UNLOCK_DESC.ContainsKey(this.itemNo))
        {
            lockObj.color = new Color(0.96f, 1f, 0.34f);
        }

        if (itemNo != 0)
        {
            if (isUnlock == true)
            {
                if (GameSaveData.GetItemHaveNum(itemNo) - GameSaveData.GetItemUseNum(itemNo) <= 0)
                    noUseFade.gameObject.SetActive(true);
                else
                    noUseFade.gameObject.SetActive(false);

                if (itemNo == GetSelectItemNo(0))
                    noUseFade.gameObject.SetActive(false);
            }
            else
                noUseFade.gameObject.SetActive(false);
        }
        else
            noUseFade.gameObject.SetActive(false);
    }

    /// <summary>
    /// Chooses which selection to compare against: the school edit selection first, then the shared
    /// -1 slot in single mode, otherwise the given player's slot.
    /// </summary>
    private int GetSelectItemNo(int _playerNo)
    {
        if (GameSaveData.IsEditSchoolData())
        {
            return GameSaveData.GetSchoolEditSelectItemNo();
        }

        if (GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.SINGLE))
        {
            return GameSaveData.GetSelectItemNo(-1);
        }
        else
        {
            return GameSaveData.GetSelectItemNo(_playerNo);
        }
    }

    /// <summary>
    /// アンロック設定
    /// </summary>
    public void SetUnlockData(bool _unlock)
    {
        lockObjBack.gameObject.SetActive(!_unlock);
    }

    /// <summary>
    /// アンロック
    /// </summary>
    public void Unlock()
    {
        lockObjBack.gameObject.SetActive(false);
    }

    /// <summary>
    /// アンロック済みか
    /// </summary>
    public bool IsUnlock()
    {
        // Unlock state is read from the lock background. SetUnlockData and Unlock change this
        // result but not the isUnlock field that the fade logic reads.
        return !lockObjBack.gameObject.activeSelf;
    }

    public bool IsUnlockOtherColor()
    {
        return isOtherColor;
    }

    public tk2dButtonController Button()
    {
        return frame;
    }
}
