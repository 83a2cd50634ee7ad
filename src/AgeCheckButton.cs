/*
 * Age-bracket button for a purchase limit: setData keeps the entry's id and monthly limit and
 * shows its age text and limit.
 */
using UnityEngine;

public class AgeCheckButton : MonoBehaviour {

	[SerializeField]
	private UILabel buttonLabel;

	[SerializeField]
	private UILabel payLimitlabel;

	public int payLimitID
	{
		get;
		private set;
	}

	public int payLimitNum
	{
		get;
		private set;
	}

	void Start () {
		
	}

	void Update () {
	
	}

	public void setData(MstPayLimit payLimitData)
	{
		payLimitID = payLimitData.id;
		payLimitNum = payLimitData.monthly_limit;
		buttonLabel.text = payLimitData.ageStr;

		// -1 means no limit; any other value, such as 5000, is shown as a monthly yen cap.
		if(payLimitData.monthly_limit == -1)
		{
			payLimitlabel.text = "(制限なし)";
		}
		else
		{
			payLimitlabel.text = "(1ヶ月 " + payLimitData.monthly_limit + "円まで)";
		}
	}
}
