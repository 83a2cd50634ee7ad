/*
 * Declares MeterManager as a SingletonBehaviourBase subclass with an empty body.
 */
using UnityEngine;

public class MeterManager : SingletonBehaviourBase<MeterManager>
{
}
