/// <summary>
/// Photon に登録するカスタム型のコード
/// </summary>
public enum CUSTOM_TYPE
{
	ENEMY_STATUS,
	PLAYER_STATUS,
	PHOTON_TEST,
}
