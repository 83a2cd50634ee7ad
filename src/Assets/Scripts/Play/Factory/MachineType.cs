/// <summary>
/// 工房の機械の種類
/// </summary>
public enum MachineType
{
	None,
	Default,
	Factory,			// 工房
	EtherMachine,		// リーン生成機
	EtherTank,			// リーンタンク
	DarkEtherMachine,	// ハイリーン生成機
	DarkEtherTank,		// ハイリーンタンク
	AvaterMachine,		// アバター製作機
	WareHouse,			// 倉庫
	Ground,				// 地面
}
