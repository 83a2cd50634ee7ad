/// <summary>
/// 当たり判定の形
/// </summary>
public enum ColliderType
{
	BOX,
	SPHERE,
	CAPSULE,
}
