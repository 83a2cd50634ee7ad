using System.Collections.Generic;
using UnityEngine;

public class HelpButton : MonoBehaviour
{
	[SerializeField]
	private HELP_PAGE pageType;

	public HELP_PAGE PageType { get { return this.pageType; } }

	public HelpData HelpData { get; set; }

	public ResponseMenuBase.ResponseUIType uiType { get; set; }

    public string strTitle { get; set; }

    public Dictionary<string, Texture2D> dicTex { get; set; }

    // Use this for initialization
    void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
	}
}
