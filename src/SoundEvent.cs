/*
 * Defines a Unity component whose Awake, Start and Update methods have empty bodies.
 */
using UnityEngine;
using UnityEngine.Serialization;


public class SoundEvent : MonoBehaviour {
		// ------------------------------------------------------------------------
		// Script Functions

		void Awake() {
		}

		void Start() {
		}

		void Update() {
		}
}
