/// <summary>
/// オートプレイの設定. Settingが現在の設定（デバッグメニューでは手動操作にする）
/// </summary>
public class AutoPlayMode
{
	/// <summary>手動操作（オートプレイしない）</summary>
	public static readonly AutoPlayMode ManualSetting = new AutoPlayMode();

	/// <summary>現在の設定</summary>
	public static AutoPlayMode Setting = ManualSetting;
}
