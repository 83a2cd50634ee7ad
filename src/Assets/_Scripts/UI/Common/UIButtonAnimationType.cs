/// <summary>
/// ボタンを押した時のアニメーション（UIAnimationManager に登録）
/// </summary>
public enum UIButtonAnimationType
{
}
