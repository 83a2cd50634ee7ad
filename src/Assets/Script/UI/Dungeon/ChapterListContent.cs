/*
 * Drives one chapter button in the dungeon chapter list. SetChapterData stores the chapter number,
 * sizes the one-digit number sprite to its atlas entry, and shows the button as selectable or
 * locked. OnClick recentres the scroll list on this button and swaps the enlarged scale from the
 * previously centred button to this one. It then asks DungeonMenu to build that chapter's section
 * list. DungeonMenu.prevChapterNum is static, so it is shared by every button and lets a repeat
 * click on the same chapter return early. StartNewEffect plays the unlock animation, and the
 * button becomes selectable when it finishes.
 */
using UnityEngine;
using System.Collections;

public class ChapterListContent : MonoBehaviour {
    // オブジェクト
    [SerializeField]
    DungeonMenu dungeonMenu;
    //クエストのほんチョブオブジェクト
    [SerializeField]
    GameObject chapterObject;
    //クエスト番号１桁用オブジェクト
    [SerializeField]
    GameObject singleDigitObject;
    //クエストバー数２桁用オブジェクト
    [SerializeField]
    GameObject doubleDigitObject;
    //クエストバー数１桁用インゲームスプライト
    [SerializeField]
    UISprite singleDigitSprite;
    //クエストバー数２桁用インゲームスプライト
    [SerializeField]
    UISprite doubleOneSprite;
    [SerializeField]
    UISprite doubleTwoSprite;
    [SerializeField]
    //背景スプライト
    UISprite backGround;
    [SerializeField]
    //ダミーの背景
    GameObject dummyBackGround;
    //ストーリーラベル
    [SerializeField]
    TweenAlpha storyLabel;

    //各種ステート
    private enum ChapterState
    {
        ACTIVE,     //選択中の状態
        IN_ACTIVE,  //未解放状態
    }

    //解放解禁用エフェクト
    [SerializeField]
    GameObject newEffect;

    //独自データ
    public int chapterNum;                  //チャプター番号
    /// <summary>
    /// Starts as ACTIVE, the enum's first value, until SetChapterData sets it; only IN_ACTIVE makes
    /// OnClick ignore a click.
    /// </summary>
    private ChapterState nowState;          //チャプターの現在の状態

    /// <summary>
    /// Keeps the unlock sound to one play per button, even if the unlock coroutine runs again.
    /// </summary>
    private bool isPlaySEOnce = false;
	// Use this for initialization
	void Start () 
	{
	}

    //ボタンによってチャプターのサイズを変えたり、ものによっては１桁や２桁のリストに変える
    public void SetChapterData(int _chapterNum , bool _isChapterActive)
    {
        Debug.Log("KeyData ******** " + _chapterNum);
        //チャプター番号を格納
        this.chapterNum = _chapterNum;

        //チャプター番号を桁数でソートし表示内容を変更
        if (_chapterNum.ToString().Length == 1)
        {
            //スプライトの書き換え
            this.singleDigitSprite.spriteName = "quest_" + _chapterNum;
            //スプライトの取得
            UISpriteData atlasSpriteData = singleDigitSprite.GetAtlasSprite();
            // The rect is set to the atlas sprite's own pixel size so the digit is not stretched,
            // and the digit is then recentred in its parent.
            UIRect uiRect = singleDigitSprite.GetComponent<UIRect>();
            uiRect.SetRect(0, 0, atlasSpriteData.width, atlasSpriteData.height);
            singleDigitSprite.transform.localPosition = Vector3.zero;
        }
        else if (_chapterNum.ToString().Length == 2)
        {
        }
        //表示を切り替える
        if (_isChapterActive)
        {
            chapterObject.SetActive(true);
            backGround.spriteName = "frame05";
            nowState = ChapterState.ACTIVE;
        }
        else
        {
            // For a locked chapter, the chapter object's alpha tween and the story label's tween
            // run backwards; Test later plays the same tweens forward when the chapter unlocks.
            TweenAlpha alpha = base.gameObject.transform.FindChild("ChapterObject").GetComponent<TweenAlpha>();
            alpha.PlayReverse();
            storyLabel.PlayReverse();
            backGround.spriteName = "frame06";
            nowState = ChapterState.IN_ACTIVE;
        }

    }
	// Update is called once per frame
	void Update () {
	}
    //独自データを返す部分
    public int GetChapterNum()
    {
        return chapterNum;
    }



    //ボタンを押したら起こる部分
    public void OnClick()
    {
        // A locked chapter ignores the click completely, without playing a sound.
        if (this.nowState == ChapterState.IN_ACTIVE)
            return;
		//ボタンSE
		SoundManager.PlaySEWithSeNo(SeNo.Select, 0f, 1f, false);
        
        //前回のボタンの場所を記録しておく
        //前回のボタンの番号が次に選択した番号と同じ場合、何もおこさない。
        if (DungeonMenu.prevChapterNum == this.chapterNum)
            return;

        if (dungeonMenu != null)
        {
            dungeonMenu.chapterTweenBarrier.SetActive(true);
        }
        // The number is recorded before the list is rebuilt, so a second click on this button
        // returns at the check above.
        DungeonMenu.prevChapterNum = this.chapterNum;
        Debug.Log("PrevScene ******** " + DungeonMenu.prevChapterNum);
        //チャプターを変えたいとき
        dungeonMenu.prevCenterObject.GetComponent<TweenScale>().PlayReverse();

        // The previously centred button shrinks back by reversing its scale tween, and this button
        // becomes the centred one and grows.
        dungeonMenu.prevCenterObject = base.gameObject;
        dungeonMenu.prevCenterObject.GetComponent<TweenScale>().PlayForward();
        dungeonMenu.CreateSectionList(this.chapterNum);

        Debug.Log("ThisObject *** " + this.gameObject.name );
        //ここからはスクロールの場所をポインターに合わせる
        UICenterOnChild centerOnChild = NGUITools.FindInParents<UICenterOnChild>(base.gameObject);
        UIPanel drag = NGUITools.FindInParents<UIPanel>(base.gameObject);
        // When a UICenterOnChild parent exists, it does the centring while it is enabled;
        // otherwise a clipped panel is moved directly with a spring.
        if (centerOnChild != null)
        {
            if (centerOnChild.enabled) {
                centerOnChild.CenterOn(transform);
            }
        }
        else if (drag != null && drag.clipping != 0)
        {
            UIScrollView dragPanel = drag.GetComponent<UIScrollView>();
            // Negating this button's position in panel space gives the panel offset that brings
            // the button to the panel's origin. For example, a button at local (300, 0) gives
            // (-300, 0). Any axis that cannot scroll keeps the panel's current coordinate.
            Vector3 vector = -drag.cachedTransform.InverseTransformPoint(base.transform.position);
            if (!dragPanel.canMoveHorizontally)
            {
                vector.x = drag.cachedTransform.localPosition.x;
            }

            if (!dragPanel.canMoveVertically)
            {
                vector.y = drag.cachedTransform.localPosition.y;
            }
            SpringPanel.Begin(drag.cachedGameObject, vector, 6f);
        }

    }

    //出現エフェクト
    public void StartNewEffect()
    {
        // Runs only while DungeonMenu.isCleared is set; Test clears the flag, so the unlock plays
        // once each time it is set.
        if (DungeonMenu.isCleared)
        {
            StartCoroutine(Test());
        }
    }

    /// <summary>
    /// Shows the dummy background and waits 0.8 seconds. It then fades in the chapter, the story
    /// label and the dummy background, and swaps to the active frame.
    /// </summary>
    IEnumerator Test()
    {
        TweenAlpha chap = base.gameObject.transform.FindChild("ChapterObject").GetComponent<TweenAlpha>();
        TweenAlpha back = base.gameObject.transform.FindChild("DummyBackground").GetComponent<TweenAlpha>();
        this.dummyBackGround.SetActive(true);
        yield return new WaitForSeconds(0.8f);

        if (!isPlaySEOnce)
        {
            isPlaySEOnce = true;
            SoundManager.PlaySEWithSeNo(SeNo.UseItem, 0f, 1f, false);
        }
        
        backGround.spriteName = "frame05";
        chap.PlayForward();
        storyLabel.PlayForward();
        back.PlayForward();
        // When the chapter fade finishes, the menu's barrier is released; when the dummy
        // background fade finishes, the button becomes clickable.
        chap.AddOnFinished(dungeonMenu.ChapterBarrierRelease);
        back.AddOnFinished(StateChange);
        this.newEffect.SetActive(true);
        DungeonMenu.isCleared = false;
    }

    void StateChange()
    {
        this.nowState = ChapterState.ACTIVE;
    }
}
