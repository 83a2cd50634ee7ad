/// <summary>
/// 画面を開く時のアニメーション（UIAnimationManager に登録した TweenScale）
/// </summary>
public enum UIAnimationType
{
	Overlay_Popup1,
	Overlay_Popup2,
}
