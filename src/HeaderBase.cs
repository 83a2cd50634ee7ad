/*
 * Header hooks for subclasses; the defaults only log or do nothing.
 */
using UnityEngine;

/// <summary>
/// ヘッダクラス
/// </summary>
public class HeaderBase : UIBase
{
    public virtual void headerUpDate()
    {
        Debug.Log("未設定");
    }
	
	public virtual void setEnableHeader(bool flg)
	{

	}
}
