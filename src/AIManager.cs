using UnityEngine;

/// <summary>
/// AIマネージャ.
/// </summary>
public class AIManager : SingletonBehaviourBase<AIManager>
{
}
