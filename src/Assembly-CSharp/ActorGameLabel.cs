/*
 * Keeps a label hidden until the stage ends: clearing keeps it hidden, and game over shows "GAME
 * OVER". Either outcome latches isCleared, so the check happens once. SetMessage can show other
 * text at any time.
 */
using UnityEngine;

public class ActorGameLabel : MonoBehaviourBase
{
	private UILabel label;

	private bool isCleared;

	private void Start()
	{
		this.label = base.gameObject.GetComponent<UILabel>();
		this.label.enabled = false;
	}

	private void Update()
	{
		if (!this.isCleared && this.label != null)
		{
			if (GameManager.IsStageCleared)
			{
				this.label.enabled = false;
				this.isCleared = true;
			}
			else if (GameManager.IsGameOver)
			{
				this.label.enabled = true;
				this.label.text = "GAME OVER";
				this.isCleared = true;
			}
		}
	}

	public void SetMessage(string txt)
	{
		if (this.label != null)
		{
			this.label.enabled = true;
			this.label.text = txt;
		}
	}
}
