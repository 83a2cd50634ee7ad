/*
 * Lays out six tab buttons in a row and sizes a backing sprite. SelectTabButton enlarges the
 * chosen tab by 1.25, raises it by 6, swaps its frame objects, and repositions every tab. The
 * counter and check setters toggle per-tab badges and ignore out-of-range indexes. Awake selects
 * tab 0, so every tab array needs at least six entries.
 */
using UnityEngine;

public class ActorCloakTab : MonoBehaviour {

	private const int TabButtonNum = 6;
	private const float FrameWidth = 90f;
	private const float FrameHeight = 80f;
	private const float SelectScale = 1.25f;
	private const int tabHeightCloak = 376;
	/// <summary>
	/// Heights of the backing sprite for the two modes that SetCloak and SetSell switch between.
	/// </summary>
	private const int tabHeightSell = 644;

	/// <summary>
	/// Negative half of the full row width. Five tabs at 90 plus one selected tab at 112.5 make
	/// 562.5, so the row is centred on x=0.
	/// </summary>
	private const float startXpos = -281.25f;
	private int selectButton = 0;

	[SerializeField]
	private GameObject[] _tabButtonArray;
	private GameObject[] TabButtonArray{get{return (this._tabButtonArray);}}

	[SerializeField]
	private GameObject[] _tabFrameArray1;
	private GameObject[] TabFrameArray1{get{return (this._tabFrameArray1);}}
	[SerializeField]
	private GameObject[] _tabFrameArray2;
	private GameObject[] TabFrameArray2{get{return (this._tabFrameArray2);}}
	
	[SerializeField]
	private GameObject[] _tabSelectFrameArray;
	private GameObject[] TabSelectFrameArray{get{return (this._tabSelectFrameArray);}}

	[SerializeField]
	private ActorExpansionCounter[] _tabCounterArray;
	private ActorExpansionCounter[] TabCounterArray{get{return (this._tabCounterArray);}}
	
	[SerializeField]
	private GameObject[] _tabCheckArray;
	private GameObject[] TabCheckArray{get{return (this._tabCheckArray);}}

	[SerializeField]
	private UISprite _tabMount;
	private UISprite TabMount{get{return (this._tabMount);}}

	private readonly Vector3 tabPosCloak = new Vector3(0f, -224f, 0f);
	private readonly Vector3 tabPosSell = new Vector3(0f, -358f, 0f);

	private void Awake()
	{
		SelectTabButton(0);
	}

	// タブの表示を全て切り替える
	public void SelectTabButton(int indx)
	{
		// 位置変更
		selectButton = indx;
		for(int i = 0;i < TabButtonNum;i++){
			if(i == selectButton){
				TabButtonArray[i].transform.localScale = new Vector3(SelectScale,SelectScale,SelectScale);
				TabSelectFrameArray[i].SetActive(true);
				TabFrameArray1[i].SetActive(false);
				TabFrameArray2[i].SetActive(true);
			}
			else{
				TabButtonArray[i].transform.localScale = Vector3.one;
				TabSelectFrameArray[i].SetActive(false);
				TabFrameArray1[i].SetActive(true);
				TabFrameArray2[i].SetActive(false);
			}
		}

		// 座標
		float xPos = startXpos;
		float yPos = 0f;
		
		if(selectButton == 0){
			xPos += FrameWidth*(0.5f*SelectScale);
			yPos = 6f;
		}
		else{
			xPos += FrameWidth/2f;
			yPos = 0f;
		}
		TabButtonArray[0].transform.localPosition = new Vector3(xPos,yPos,0);


		for(int i = 1;i < TabButtonNum;i++){
			if((i-1) == selectButton){
				xPos += FrameWidth*(0.5f*SelectScale);
			}
			else{
				xPos += FrameWidth/2f;
			}

			if(i == selectButton){
				xPos += FrameWidth*(0.5f*SelectScale);
				yPos = 6f;
			}
			else{
				xPos += FrameWidth/2f;
				yPos = 0f;
			}
			TabButtonArray[i].transform.localPosition = new Vector3(xPos,yPos,0);
		}
	
	}

	public void SetTabCounter(int indx,int cnt)
	{
        if( indx >= 0 && indx < TabCounterArray.Length){
            TabCounterArray[indx].SetNumber( cnt );
        }
	}

	public void SetFrameDisp(int indx, bool sw)
	{
        // Bounds are checked against TabCounterArray, the same array this method writes to.
        if( indx >= 0 && indx < TabCounterArray.Length){
            TabCounterArray[indx].SetDispFrame( sw );
        }
    }

    public void SetCheckDisp(int indx, bool sw)
    {
        if (indx >= 0 && indx < TabCheckArray.Length)
        {
            TabCheckArray[indx].SetActive(sw);
        }
    }

	/// <summary>
	/// SetNumber(0) deactivates every counter.
	/// </summary>
	public void AllDispOff()
	{
		foreach(ActorExpansionCounter counter in TabCounterArray){
			counter.SetNumber(0);
		}

		foreach(GameObject obj in TabCheckArray){
			obj.SetActive(false);
		}
	}

	public void SetCloak()
	{
		this.TabMount.transform.localPosition = this.tabPosCloak;
		this.TabMount.height = tabHeightCloak;
	}

	public void SetSell()
	{
		this.TabMount.transform.localPosition = this.tabPosSell;
		this.TabMount.height = tabHeightSell;
	}

}
