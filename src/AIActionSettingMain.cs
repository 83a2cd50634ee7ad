/*
 * Holds AI action names, combo settings and mode settings as asset data, each starting as an empty
 * array.
 */
using UnityEngine;

/// <summary>
/// AI設定の元データ（AISettingData.Initで取り込む）
/// </summary>
public class AIActionSettingMain : ScriptableObject
{
	public string[] actionList = new string[0];
	public AIComboSetting[] comboMain = new AIComboSetting[0];
	public AIModeSetting[] modeSetting = new AIModeSetting[0];
}
