/*
 * Builds a material inventory screen when the overlay opens: each of the user's materials gets a
 * cloned icon showing its count, laid out as a grid. Each material type is a row, stepped down 150
 * units per type value, with one cloned name label at the left of the row. Rarity picks the
 * column, except for KEY and EVENT materials. The prefab templates are cloned in the loop and then
 * destroyed. The close button shuts the overlay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using M4u;
using M4uHelper;

public class FactoryMaterialListMenu : UIBase
{
	private const int ICON_ORIGIN_X 		= -100;
	private const int ICON_ORIGIN_Y 		= 140;
	private const int NAME_ORIGIN_X 		= -217;
	private const int NAME_ORIGIN_Y 		= 130;
	private const int NAME_INTERVAL_WIDTH 	= 150;
	private const int ICON_INTERVAL_WIDTH 	= 142;
	private const int ICON_INTERVAL_HEIGHT 	= 150;


	#region SerializeField
	[SerializeField]
	private UILabel nameLabelPre;
	[SerializeField]
	private FactoryMaterialIcon iconPre;
	[SerializeField]
	private UIPanel scroolViewPanel;

	#endregion
	#region PrivateField
	/// <summary>
	/// Holds only EVENT icons; its count decides how far each new EVENT icon is pushed down.
	/// </summary>
	List<FactoryMaterialIcon>			iconDic = new List<FactoryMaterialIcon>();
	/// <summary>
	/// Keyed by type, so each type gets one heading label, made for its first material.
	/// </summary>
	Dictionary<MaterialType, UILabel>	nameLabelDic = new Dictionary<MaterialType, UILabel>();
	#endregion

	#region UIBase
	public override IEnumerator OnOpenUI()
	{
		UIManager.setEnable2DCam(true);

		Dictionary<int, UserMaterialParam> materialDic = ModelManager.UserDataModel.materialDic;

		foreach(UserMaterialParam param in materialDic.Values){
			Debug.Log("param"+param.type);
			// Types whose numeric value is above 6 get no icon and no heading.
			if((int)param.type > 6){
				continue;
			}
			GameObject obj = GameObject.Instantiate(iconPre.gameObject) as GameObject;
			FactoryMaterialIcon mIcon = obj.GetComponent<FactoryMaterialIcon>();
			mIcon.setIcon(param.material_id);
			mIcon.setNum(param.number);
			mIcon.enableNumLabel(true);
			obj.transform.parent = iconPre.transform.parent;
			obj.transform.localScale = Vector3.one;
			switch(param.type){
				case MaterialType.KEY:
				{
					obj.transform.localPosition = new Vector3(ICON_ORIGIN_X, ICON_ORIGIN_Y + (int)param.type * -150,0);
					break;
				}
				case MaterialType.EVENT:
				{
					// With two EVENT icons already placed, cnt is 2, so this icon sits two rows
					// below the EVENT row.
					int cnt = iconDic.Count;
					obj.transform.localPosition = new Vector3(ICON_ORIGIN_X, ICON_ORIGIN_Y + ((int)param.type + cnt) * -150,0);
					iconDic.Add(mIcon);
					mIcon.setText(param.name);
					break;
				}
				default:
				{
					// Rarity 3, type value 2: x = -100 + 2*142 = 184, y = 140 - 2*150 = -160.
					obj.transform.localPosition = new Vector3(ICON_ORIGIN_X + (param.rarity - 1) * ICON_INTERVAL_WIDTH, ICON_ORIGIN_Y + (int)param.type * -150, 0);
					break;
				}
			}

			if(!nameLabelDic.ContainsKey(param.type)){
				GameObject objs = GameObject.Instantiate(nameLabelPre.gameObject) as GameObject;
				UILabel label = objs.GetComponent<UILabel>();
				label.text = param.typeName;
				objs.transform.parent = nameLabelPre.transform.parent;
				objs.transform.localScale = Vector3.one;
				objs.transform.localPosition = new Vector3(NAME_ORIGIN_X, NAME_ORIGIN_Y + (int)param.type * -150,0);
				nameLabelDic.Add(param.type, label);
			}
		}
		// Runs only after the loop, because every clone is copied from these templates.
		Destroy(iconPre.gameObject);
		Destroy(nameLabelPre.gameObject);
		base.GetComponent<UIPanel>().depth = 91;
		yield break;
	}

	protected override void OnDestroy()
	{
	}

	protected override void Start()
	{
	}

	protected override void Update()
	{
	}
	#endregion

	#region Control
	public void OnClickedCloseButton()
	{
		UIManager.CloseOverlay("Overlay");
	}
	#endregion
}
