/*
 * Shows a rotatable 3D preview of one item, with a front copy and a back copy turned 180 degrees
 * under a shared rotation root. It also shows name and info balloons sized to their text, rarity
 * stars that fade and drop in, and owned and usable counts. Copies are cached per item number and
 * hidden rather than destroyed when the selection changes. Update lets a drag that starts in the
 * touch area rotate the root, which stops the automatic spin that CreateItem restarts after a one
 * second wait. GetSelectItemNo and NotRestOfNum read back the state that CreateItem left.
 */
using UnityEngine;

public class ItemSelectManager : MonoBehaviour
{
    [SerializeField, Header("アイテム回転操作ルート")]
    private Transform rootItemOperation;
    [SerializeField, Header("アイテムプレート")]
    private MeshRenderer itemPlate;

    /// <summary>
    /// Front item copies indexed by item number, allocated on the first CreateItem with
    /// ItemListManager's count. backItemObj holds the matching back copies at the same indexes.
    /// </summary>
    private ItemData[] itemObj;
    private ItemData[] backItemObj;
    [SerializeField, Header("アイテム生成アンカー")]
    private Transform itemCreateAnchor;

    [SerializeField, Header("アイテム所持数アンカー")]
    private GameObject itemHaveNumAnchor;
    [SerializeField, Header("アイテム使用可能数アンカー")]
    private GameObject itemCanUseNumAnchor;
    [SerializeField, Header("レア度アンカー")]
    private GameObject rarityAnchor;

    [SerializeField, Header("アイテムサイズ補正")]
    private float ITEM_SIZE_CORR = 1f;
    //アイテム番号
    private int selectItemNo;

    //回転用時間
    private float rotIntervalTime;
    [SerializeField, Header("タッチ範囲")]
    private GameObject hitCheckArea;
    [SerializeField, Header("回転速度")]
    private float ROT_SPEED = 0.5f;
    //タッチフラグ
    private bool isTouch = false;
    //自動回転フラグ
    private bool isAutoRot = false;

    [SerializeField, Header("アイテム名テキスト")]
    private TMPro.TextMeshPro itemNameText;
    [SerializeField, Header("アイテム情報テキスト")]
    private TMPro.TextMeshPro itemInfoText;
    [SerializeField, Header("レア度")]
    private GameObject[] rarity;
    /// <summary>
    /// Rest positions stored by CreateItem. The array has room for five stars, matching
    /// SetRarityAlpha0 to SetRarityAlpha4.
    /// </summary>
    private Vector3[] rarityDefaultPos = new Vector3[5];
    private const float POWER_ANIM_TIME = 0.2f;
    private const float CONTROL_ANIM_TIME = 0.3f;
    private const float RARITY_ANIM_TIME = 0.3f;
    private const float RARITY_ANIM_INTERVAL = 0.08f;
    private int nowAnimRarityNo = 0;

    [SerializeField, Header("アイテム所持数")]
    private TMPro.TextMeshPro itemHaveNumText;
    [SerializeField, Header("アイテム使用可能数")]
    private TMPro.TextMeshPro itemCanUseNumText;

    private int itemUseNum = 0;
    private int itemHaveNum = 0;
    private const float OFFSET_ITEM_POS = 15;

    /// <summary>
    /// アイテム作成
    /// </summary>
    public void CreateItem(int _no,int _nowUerItemNo, bool _init = false)
    {
        // _no must lie between 0 and the item count minus one, since it indexes both cache arrays.
        selectItemNo = _no;

        //オブジェクト生成
        if (itemObj == null)
        {
            itemObj = new ItemData[SingletonCustom<ItemListManager>.Instance.GetNum()];
            backItemObj = new ItemData[SingletonCustom<ItemListManager>.Instance.GetNum()];
        }

        // Resetting the root rotation makes each newly selected item start facing the front.
        rootItemOperation.SetEulerAngles(0, 0, 0);

        // Copies are made once per item number and reused after that. The back copy sits at local
        // z +15 and is turned 180 degrees in Y, so a face shows from either side while the root
        // rotates.
        if (itemObj[selectItemNo] == null)
        {
            itemObj[selectItemNo] = SingletonCustom<ItemListManager>.Instance.InstantiateObj(selectItemNo, itemCreateAnchor.position, Quaternion.identity);
            backItemObj[selectItemNo] = SingletonCustom<ItemListManager>.Instance.InstantiateObj(selectItemNo, itemCreateAnchor.position, Quaternion.identity);
            itemObj[selectItemNo].transform.parent = rootItemOperation;
            backItemObj[selectItemNo].transform.parent = rootItemOperation;
            itemObj[selectItemNo].transform.SetLocalPositionZ(-OFFSET_ITEM_POS);
            backItemObj[selectItemNo].transform.SetLocalPositionZ(OFFSET_ITEM_POS);
            backItemObj[selectItemNo].transform.SetLocalEulerAnglesY(180);
            itemObj[selectItemNo].transform.SetLocalScale(ITEM_SIZE_CORR, ITEM_SIZE_CORR, 1);
            backItemObj[selectItemNo].transform.SetLocalScale(ITEM_SIZE_CORR, ITEM_SIZE_CORR, 1);
        }

        itemPlate.material.color = itemObj[selectItemNo].panelColor;
        // Each item prefab needs a child named Panel with a tk2dSprite.
        itemObj[selectItemNo].transform.Find("Panel").GetComponent<tk2dSprite>().SortingOrder = -1;
        backItemObj[selectItemNo].transform.Find("Panel").GetComponent<tk2dSprite>().SortingOrder = -1;

        // Only the selected pair stays active, and GetSelectItemNo relies on this to recover the
        // selection.
        for (int i = 0; i < itemObj.Length; i++)
        {
            if (itemObj[i] != null)
            {
                itemObj[i].gameObject.SetActive(i == selectItemNo);
                backItemObj[i].gameObject.SetActive(i == selectItemNo);
            }
        }

        // Auto rotation restarts after a one second wait, which Update counts down.
        rotIntervalTime = 1;
        isAutoRot = true;

        itemNameText.text = itemObj[selectItemNo].name;
        tk2dSlicedSprite nameSprite = itemNameText.transform.parent.GetComponent<tk2dSlicedSprite>();
        float nameWidth = itemNameText.preferredWidth;

        // Balloon width is the text width plus 73, with a fallback when the text reports no width.
        // For example, a preferred width of 200 gives a 273 by 63 balloon.
        if (nameWidth <= 0)
            nameWidth = 116.01f;

        nameSprite.dimensions = new Vector2(nameWidth + 73, 63);

        itemInfoText.text = itemObj[selectItemNo].info;
        tk2dSlicedSprite infoSprite = itemInfoText.transform.parent.GetComponent<tk2dSlicedSprite>();
        float infoWidth = itemInfoText.preferredWidth;

        if (infoWidth <= 0)
            infoWidth = 180.29f;

        infoSprite.dimensions = new Vector2(infoWidth + 75, 63);
        // バルーン初期化
        infoSprite.transform.SetPositionX(nameSprite.transform.position.x + nameSprite.dimensions.x + 10.0f);

        // Each rarity lays its visible stars out about 56 units apart. A rarity not listed here
        // keeps the previous layout and active states.
        switch (itemObj[selectItemNo].rarity)
        {
            case GameDataParams.Rarity.NORMAL:
                rarity[0].transform.SetLocalPositionX(-53.6f);
                rarity[0].SetActive(true);
                rarity[1].SetActive(false);
                rarity[2].SetActive(false);
                break;
            case GameDataParams.Rarity.RARE:
                rarity[0].transform.SetLocalPositionX(-82);
                rarity[1].transform.SetLocalPositionX(-26.2f);
                rarity[0].SetActive(true);
                rarity[1].SetActive(true);
                rarity[2].SetActive(false);
                break;
            case GameDataParams.Rarity.SUPER_RARE:
                rarity[0].transform.SetLocalPositionX(-110f);
                rarity[1].transform.SetLocalPositionX(-53.6f);
                rarity[2].transform.SetLocalPositionX(2.3f);
                rarity[0].SetActive(true);
                rarity[1].SetActive(true);
                rarity[2].SetActive(true);
                break;
        }

        // Every star is set to y -53, and that spot is stored as its rest position for
        // AnimationRarity.
        for (int i = 0; i < rarity.Length; i++)
        {
            iTween.Stop(rarity[i]);
            rarity[i].transform.SetLocalPositionY(-53f);
            rarityDefaultPos[i] = rarity[i].transform.localPosition;
        }


        // The enum value plus one stars are animated, so the value must be below the rarity array
        // length.
        AnimationRarity((int)itemObj[selectItemNo].rarity);

        itemHaveNumAnchor.SetActive(GameSaveData.IsEditSchoolData());
        // Item 0 shows no counts, no rarity and no info balloon.
        if (selectItemNo == 0)
        {
         itemHaveNumAnchor.SetActive(false);
            itemCanUseNumAnchor.SetActive(false);
            rarityAnchor.SetActive(false);
            itemInfoText.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            itemHaveNumAnchor.SetActive(true);
            itemCanUseNumAnchor.SetActive(true);
            rarityAnchor.SetActive(true);
            itemInfoText.transform.parent.gameObject.SetActive(true);
        }
            

        itemUseNum = GameSaveData.GetItemUseNum(selectItemNo);
        // The item currently in use is not counted against itself. For example, have 3 and used 2
        // with this item in use shows 2 usable instead of 1.
        if (_nowUerItemNo == selectItemNo)
            itemUseNum--;

        itemHaveNum = GameSaveData.GetItemHaveNum(selectItemNo);
        itemHaveNumText.text = itemHaveNum.ToString();
        itemCanUseNumText.text = (itemHaveNum - itemUseNum).ToString();
    }


    /// <summary>
    /// レア度演出
    /// </summary>
    private void AnimationRarity(int _rarity)
    {
        // Stopping tweens on this object cancels the previous selection's alpha fades before new
        // ones start.
        iTween.Stop(gameObject);

        for (int i = 0; i < rarity.Length; i++)
        {
            // Each star is made invisible, put back at rest, then moved 20 up with time 0, so it
            // can drop back into place.
            rarity[i].GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);
            rarity[i].transform.localPosition = rarityDefaultPos[i];
            iTween.MoveTo(rarity[i], iTween.Hash("y", rarity[i].transform.localPosition.y + 20, "delay", 0, "time", 0, "islocal", true, "easetype", iTween.EaseType.linear));
        }

        nowAnimRarityNo = 0;

        // Star i fades in over 0.3 s starting at i times 0.08 s, and drops back starting 0.1 s
        // later. For example, star 2 starts fading at 0.16 s and lands at 0.56 s. The alpha setter
        // is found by the name SetRarityAlpha plus i, and stars past _rarity stay invisible.
        for (int i = 0; i < _rarity + 1; i++)
        {
            iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1.0f, "delay", RARITY_ANIM_INTERVAL * (float)i, "time", RARITY_ANIM_TIME, "easetype", iTween.EaseType.linear, "onupdate", "SetRarityAlpha" + i));
            iTween.MoveTo(rarity[i], iTween.Hash("y", rarityDefaultPos[i].y, "delay", RARITY_ANIM_INTERVAL * (float)i + 0.1f, "time", RARITY_ANIM_TIME, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
        }
    }

    private void SetRarityAlpha0(float _value)
    {
        rarity[0].GetComponent<tk2dSprite>().color = new Color(1, 1, 1, _value);
    }
    private void SetRarityAlpha1(float _value)
    {
        rarity[1].GetComponent<tk2dSprite>().color = new Color(1, 1, 1, _value);
    }
    private void SetRarityAlpha2(float _value)
    {
        rarity[2].GetComponent<tk2dSprite>().color = new Color(1, 1, 1, _value);
    }
    private void SetRarityAlpha3(float _value)
    {
        rarity[3].GetComponent<tk2dSprite>().color = new Color(1, 1, 1, _value);
    }
    private void SetRarityAlpha4(float _value)
    {
        rarity[4].GetComponent<tk2dSprite>().color = new Color(1, 1, 1, _value);
    }

    void Update()
    {
        //コントロール操作
        if (SingletonCustom<TouchManager>.Instance.TouchFlg())
        {
            // Touch starts only on a hit inside hitCheckArea, then holds while the touch
            // continues, even outside the area. A hit turns auto rotation off until the next
            // CreateItem.
            if (SingletonCustom<TouchManager>.Instance.CheckHitObject(hitCheckArea, 0))
            {
                isTouch = true;
                isAutoRot = false;
            }
        }
        else
            isTouch = false;

        if (isTouch)
        {
            // Vertical drag turns the root around X, and horizontal drag turns it around Y with
            // the opposite sign. The step is built in the shared CalcManager scratch vector.
            CalcManager.mCalcVector3.x = SingletonCustom<TouchManager>.Instance.GetMouseDeltaPos().y;
            CalcManager.mCalcVector3.y = -SingletonCustom<TouchManager>.Instance.GetMouseDeltaPos().x;
            CalcManager.mCalcVector3.z = 0;
            rootItemOperation.Rotate(CalcManager.mCalcVector3);
        }

        if (isAutoRot)
        {
            // Rotation waits until rotIntervalTime drops below zero, then turns ROT_SPEED degrees
            // per second around Y.
            if (rotIntervalTime >= 0)
                rotIntervalTime -= Time.deltaTime;
            else
                rootItemOperation.Rotate(0, ROT_SPEED * Time.deltaTime, 0);
        }
    }

    /// <summary>
    /// 選択番号を取得
    /// </summary>
    public int GetSelectItemNo()
    {
        // Returns the first cached item whose object is active, or 0 when none is. CreateItem must
        // have run first, since itemObj is allocated there.
        for (int i = 0; i < itemObj.Length; i++)
        {
            if (itemObj[i] != null)
            {
                if (itemObj[i].gameObject.activeSelf)
                {
                    return i;
                }
            }
        }

        return 0;
    }

    public bool NotRestOfNum()
    {
        // Uses CreateItem's adjusted counts. For example, have 2 and used 2 gives true, unless
        // this item is the one in use, in which case use counts as 1 and the result is false.
        return itemUseNum >= itemHaveNum;
    }
}
