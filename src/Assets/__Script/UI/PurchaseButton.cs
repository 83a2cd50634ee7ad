/*
 * Shows one purchasable stone pack. Start fills in placeholder text and hides the button unless
 * setData already ran. setData fills in the name and price labels, picks an icon from how many
 * digits the pack size has, and shows a disabled overlay when the remaining amount cannot cover
 * the price.
 */
using UnityEngine;

public class PurchaseButton : MonoBehaviour {
    private const string iconSpriteName1 = "makoseki001";
    private const string iconSpriteName2 = "makoseki002";
    private const string iconSpriteName3 = "makoseki004";
    private const string iconSpriteName4 = "makoseki005";

    [SerializeField]
    private UILabel nameLabel;
    [SerializeField]
    private UILabel moneyLabel;
    [SerializeField]
    private GameObject button;

    [SerializeField]
    private UISprite iconSprite;

    [SerializeField]
    private GameObject disiableSprite;

    /// <summary>
    /// Set by setData so that a later Start does not overwrite the shown data with placeholders.
    /// </summary>
    private bool initFlg = false;

    public MstMagicStone itemData { get; private set; }

	// Use this for initialization
	void Start () {
        if (initFlg) return;
        nameLabel.text = "---";
        moneyLabel.text = "---";
        button.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void setData(MstMagicStone mStoneData, int remainingAmount=0, bool isNoLimit = false)
    {
        initFlg = true;
        itemData = mStoneData;
        nameLabel.text = "魔光石 " + itemData.number + "個";
        moneyLabel.text = "￥" + itemData.price.ToString();
        button.SetActive(true);
        int num = itemData.number;
        int digit = 0;

        // Counts decimal digits, so 120 gives 3, while 0 gives 0 and shares the first icon with
        // one-digit counts.
        while( num != 0)
        {
            num /= 10;
            digit++;
        }

        string spriteName = string.Empty;
        switch(digit)
        {
            case 0:
            case 1:
                spriteName = iconSpriteName1;
                break;
            case 2:
                spriteName = iconSpriteName2;
                break;
            case 3:
                spriteName = iconSpriteName3;
                break;
            default:
                spriteName = iconSpriteName4;
                break;
        }
        iconSprite.spriteName = spriteName;

        if (isNoLimit)
        {
            disiableSprite.SetActive(false);
            return;
        }

        // A negative price never shows the overlay; with 500 remaining and a price of 600, it is
        // shown.
        if (remainingAmount >= itemData.price || itemData.price<0)
        {
            disiableSprite.SetActive(false);
        }
        else
        {
            disiableSprite.SetActive(true);
        }
    }
}
