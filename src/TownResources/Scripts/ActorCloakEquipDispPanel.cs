/*
 * Shows the names of equipped avatar parts in one of two layouts. Panel1 has separate body and leg
 * rows, and Panel2 has one combined body-and-leg row. Head, face and accessory names are written
 * to both layouts. The body, leg and body-and-leg setters write only when the lookup finds data,
 * and each of them switches which panel is visible. When several of them are called, the last one
 * that found data decides the visible panel.
 */
using UnityEngine;

public class ActorCloakEquipDispPanel : MonoBehaviour {

	private const string NoEquipText = "なし";

	[SerializeField]
	private GameObject Panel1;
	[SerializeField]
	private GameObject Panel2;
	[SerializeField]
	private UILabel HeadLabel1;
	[SerializeField]
	private UILabel FaceLabel1;
	[SerializeField]
	private UILabel BodyLabel1;
	[SerializeField]
	private UILabel LegLabel1;
	[SerializeField]
	private UILabel AccessoryLabel1;

	[SerializeField]
	private UILabel HeadLabel2;
	[SerializeField]
	private UILabel FaceLabel2;
	[SerializeField]
	private UILabel BodyAndLegLabel2;
	[SerializeField]
	private UILabel AccessoryLabel2;
	
	/// <summary>
	/// Starts false, so the first SwitchDisp activates the object and each later call flips it.
	/// </summary>
	private bool disp;

	public void SwitchDisp()
	{
		disp = !disp;
		this.gameObject.SetActive( disp );
	}

	public void SetHeadLabel(AvatarParts _parts)
	{
		AvatarData Data = AvatarPartsManager.GetData( _parts );
		HeadLabel1.text = (Data == null)? NoEquipText : Data.NameText ;
		HeadLabel2.text = (Data == null)? NoEquipText : Data.NameText ;
	}

	public void SetFaceLabel(AvatarParts _parts)
	{
		AvatarData Data = AvatarPartsManager.GetData( _parts );
		FaceLabel1.text = (Data == null)? NoEquipText : Data.NameText ;
		FaceLabel2.text = (Data == null)? NoEquipText : Data.NameText ;
	}

	public void SetBodyLabel(AvatarParts _parts)
	{
		AvatarData Data = AvatarPartsManager.GetData( _parts );
		// A part with no data returns here, leaving the previous label text and the panel choice
		// unchanged.
		if(Data == null){
			return;
		}
		BodyLabel1.text = (Data == null)? NoEquipText : Data.NameText ;
		Panel1.SetActive(true);
		Panel2.SetActive(false);
	}

	public void SetLegLabel(AvatarParts _parts)
	{
		AvatarData Data = AvatarPartsManager.GetData( _parts );
		if(Data == null){
			return;
		}
		LegLabel1.text = (Data == null)? NoEquipText : Data.NameText ;
		Panel1.SetActive(true);
		Panel2.SetActive(false);
	}

	public void SetAccessoryLabel(AvatarParts _parts)
	{
		AvatarData Data = AvatarPartsManager.GetData( _parts );
		AccessoryLabel1.text = (Data == null)? NoEquipText : Data.NameText ;
		AccessoryLabel2.text = (Data == null)? NoEquipText : Data.NameText ;
	}
	
	/// <summary>
	/// The only setter that selects Panel2, hiding the separate body and leg layout.
	/// </summary>
	public void SetBodyAndLegLabel(AvatarParts _parts)
	{
		AvatarData Data = AvatarPartsManager.GetData( _parts );
		if(Data == null){
			return;
		}
		BodyAndLegLabel2.text = (Data == null)? NoEquipText : Data.NameText ;
		Panel1.SetActive(false);
		Panel2.SetActive(true);
	}

}
