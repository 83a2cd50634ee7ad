/*
 * Base for components that work on an inspector-assigned ZALNETOR_Actor, with empty virtual Unity
 * lifecycle methods for subclasses to override.
 */
using UnityEngine;

/// <summary>
/// ActorComponentBase  
/// </summary>
public class ActorComponentBase : MonoBehaviourBase {

	[SerializeField] protected ZALNETOR_Actor Actor;

	#region Primitive Variables

	protected bool Initialized;

	#endregion

	#region Primitive Methods
	/// <summary>
	/// Unity invokes these by name, so overrides in subclasses must keep these exact signatures to
	/// be called.
	/// </summary>
	protected virtual void Awake()
	{

	}
	
	protected virtual void Start()
	{
		
	}
	
	protected virtual void Update()
	{
		
	}
	
	#endregion

}
