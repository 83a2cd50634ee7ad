/*
 * Shows co-op players' names on this object's child labels in online mode. Start hides every
 * child. Each Update rebuilds the list from CoopPlayerParamDic, capped at 10, keeping entries
 * whose user_id appears in CoopPlayerList. Each kept entry writes its name into the child at the
 * same index, records its id in IdList, shows the label and moves it over a remote player's actor.
 * Children past the matched count are then hidden, and all of them outside a game.
 */
using UnityEngine;
using System.Collections.Generic;

public class OtherUserName : MonoBehaviour {

	UILabel label;
	int MaxUserNum = 10;

	[SerializeField]
	Camera HUDCamera;

	OtherUserParam[] otherUserArray;

	ZALNETOR_Actor actor;

	Vector3 viewPortPos = Vector3.zero;
	Vector3 worldPos2d = Vector3.zero;

	List<string> IdList = new List<string>();

	void Start () {
		for (int i = 0; i < transform.childCount; i++) {
			label = transform.GetChild(i).GetComponent<UILabel>();
			label.enabled = false;
		}
	
	}
	
	void Update () {
		if (GameManager.IsOnlineMode)
		{
			int num = GameManager.CoopPlayerParamDic.Count;
			if (num >= MaxUserNum)
				num = MaxUserNum;
			// With no entries the array is cleared and labels keep their last state.
			if (num == 0)
			{
				otherUserArray = null;
				return;
			}

			otherUserArray = new OtherUserParam[num];
			Dictionary<string, OtherUserParam>.Enumerator it = GameManager.CoopPlayerParamDic.GetEnumerator();
			int i = 0;
			
			// i counts matched users only, so an unmatched dictionary entry uses no label; with
			// three entries and an unmatched middle one, children 0 and 1 are used.
			while (i < num && it.MoveNext())
			{
				for (int j = 0; j < GameManager.CoopPlayerList.Count; j++)
				{
					if (it.Current.Value.user_id == GameManager.CoopPlayerList[j].UserID)
					{
						otherUserArray[i] = it.Current.Value;
						Debug.Log(otherUserArray[i].name);
						for (int k = 0; k < transform.childCount; k++)
						{
							label =  transform.GetChild(i).GetComponent<UILabel>();
							label.text = otherUserArray[i].name;

							if (IdList.Count <= i)
								IdList.Add(otherUserArray[i].user_id);
							else
								IdList[i] = otherUserArray[i].user_id;

							if (otherUserArray[i].user_id == GameManager.CoopPlayerList[j].UserID)
							{
								actor = GameManager.CoopPlayerList[j].Actor;

								if (actor != null)
									label.enabled = true;

								if (actor != null && !actor.IsPlayer)
								{
									// Screen pixel coordinates are assigned directly as the
									// label's local position.
									Vector3 worldPos2d = HUDCamera.WorldToScreenPoint(actor.MyTransform.position);
									
									label.transform.localPosition = worldPos2d ;
								}
							}							
						}
						i++;
						break;						
					}
				}
			}

			if (IdList != null)
			{
				// Hides child idIndex once idIndex reaches the matched count: if IdList holds 3
				// ids and 2 matched this frame, child 2 is hidden.
				for (int idIndex = 0; idIndex <IdList.Count ; idIndex++)
				{
					for(int j = 0 ; j<transform.childCount ; j++)
					{
						if (j == idIndex && idIndex >= i)
						{
							label =  transform.GetChild(j).GetComponent<UILabel>();
							label.enabled = false;
						}
					}
				}
			}

			// Outside a game every child label is hidden.
			if(GameManager.IsInGame == false)
			{
				for(int childIndex = 0 ; childIndex < transform.childCount ; childIndex++)
				{
					label =  transform.GetChild(childIndex).GetComponent<UILabel>();
					label.enabled = false;	
				}
			}
		}		
	}
}
