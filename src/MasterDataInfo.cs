/*
 * Holds the master data version as a single public field.
 */
using UnityEngine;

// マスターデータ情報
public class MasterDataInfo
{
	public int version;
}
