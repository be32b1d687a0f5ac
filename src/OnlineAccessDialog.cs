/*
 * Shows a waiting dialog. Show picks which of two panels is visible, restarts the ball animation
 * and may show a native ad, and Hide turns panels, ad and animation off. Regardless of which panel
 * is up, Update steps a four-phase loading indicator every 0.3 s, showing zero to three dot
 * sprites along with a message carrying the same number of trailing periods.
 */
using UnityEngine;

public class OnlineAccessDialog : MonoBehaviour
{ 
    [SerializeField]
    private GameObject dialog;

    [SerializeField]
    private GameObject frame;

    [SerializeField]
    private SpriteRenderer[] loadingDot;

    [SerializeField]
    private TextMesh text2;

    [SerializeField]
    private AccessAnimation accessAnimation;

    [SerializeField]
    private GameObject findDialog;

    private int textAnimeNum;
    /// <summary>
    /// Seconds since the last phase change; textAnimeNum holds the phase, 0 to 3.
    /// </summary>
    private float textAnimeInterval;

    // Update is called once per frame
    void Update()
    {
        // テキストループ
        if (textAnimeInterval < 0.3f)
        {
            textAnimeInterval += Time.deltaTime;
        }
        else
        {
            textAnimeInterval = 0f;
            // The phase wraps from 3 to 0, so the sequence runs 0,1,2,3,0 with 0.3 s per phase.
            if (textAnimeNum < 3)
            {
                textAnimeNum++;
            }
            else
            {
                textAnimeNum = 0;
            }
            if (textAnimeNum == 0)
            {
                for (int i = 0; i < loadingDot.Length; i++)
                    loadingDot[i].gameObject.SetActive(false);

                text2.text = "対戦相手を探しています";
            }
            if (textAnimeNum == 1)
            {
                // Phases 1 and 2 index dots 0 to 2 directly, so loadingDot needs at least three
                // entries.
                loadingDot[0].gameObject.SetActive(true);
                loadingDot[1].gameObject.SetActive(false);
                loadingDot[2].gameObject.SetActive(false);

                text2.text = "対戦相手を探しています.";
            }
            if (textAnimeNum == 2)
            {
                loadingDot[0].gameObject.SetActive(true);
                loadingDot[1].gameObject.SetActive(true);
                loadingDot[2].gameObject.SetActive(false);

                text2.text = "対戦相手を探しています..";
            }
            if (textAnimeNum == 3)
            {
                for (int i = 0; i < loadingDot.Length; i++)
                    loadingDot[i].gameObject.SetActive(true);

                text2.text = "対戦相手を探しています...";
            }
        }
    }

    public void Show(bool find = false)
    {
        if (!find)
        {
            dialog.SetActive(true);
            if (findDialog != null)
            {
                findDialog.SetActive(false);
            }
        }
        else
        {
            dialog.SetActive(false);
            if (findDialog != null)
            {
                findDialog.SetActive(true);
            }
        }

        // Init comes first because both calls return early once the animation runs: on the first
        // show the ball is reset and then started, and a repeated Show while running changes
        // nothing.
        accessAnimation.Init();
        accessAnimation.StartAnimation();

        // Shown only when the network flag asks for it, but Hide turns the ad off whenever an
        // AdManager exists.
        if (SingletonCustom<NiftyNetwork>.Instance.popNaiveAd && AdManager.Instance != null)
        {
            AdManager.Instance.ShowNativeAd(1, true);
        }
    }

    public void Hide()
    {
        if (AdManager.Instance != null)
        {
            AdManager.Instance.ShowNativeAd(1, false);
        }
        dialog.SetActive(false);
        if (findDialog != null)
        {
            findDialog.SetActive(false);
        }
        accessAnimation.EndAnimation();
    }

    public bool IsShow()
    {
        // After Show(true) this is false, since only the find panel is active then.
        return dialog.activeSelf;
    }

}
