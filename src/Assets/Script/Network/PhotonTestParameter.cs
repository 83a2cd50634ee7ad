/// <summary>
/// システムテスト（デモ）用にPhotonで送るカスタム要素
/// </summary>
public class PhotonTestParameter
{
	// ステータス
	public int Status;
}
