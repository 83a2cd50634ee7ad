/*
 * Pauses and resumes the game globally. Each Pauser adds itself to a shared static list in Start.
 * The static Pause and Resume set Time.timeScale and the IsPause flag, then call every listed
 * instance so it freezes or restores its own child hierarchy. An instance that has not run Start
 * yet, or has been destroyed, is not touched.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// ゲームを一時停止させる.
/// </summary>
public class Pauser : MonoBehaviourBase
{
	/// <summary>ポーズ中か判定.</summary>
	public static bool IsPause = false;

	/// <summary>ぽーずの対象</summary>
	private static List<Pauser> targets = new List<Pauser>();

	/// <summary>ポーズさせるオブジェクトたち.</summary>
	private Behaviour[] pauseObjects;

	/// <summary>物理演算をとめるオブジェクトたち.</summary>
	private Rigidbody[] rigidBodies;

	/// <summary>物理演算をとめる前のベロシティ.</summary>
	private Vector3[] velocities;

	/// <summary>止めるパーティクル.</summary>
	private ParticleSystem[] particles;

    /// <summary>
	/// Start関数.
	/// </summary>
	private void Start ()
	{
		targets.Add(this);
	}

	/// <summary>
	/// OnDestroy関数.
	/// </summary>
	private void OnDestroy()
	{
		targets.Remove (this);
	}

	/// <summary>
	/// ポーズの時に呼ばれる.
	/// </summary>
	private void OnPause ()
	{
		// 二度押し対策
		if (pauseObjects != null)
		{
			return;
		}

        // ポーズさせるオブジェクトたちを格納.
		pauseObjects = Array.FindAll(GetComponentsInChildren<Behaviour>(), obj => obj.enabled);
		// Only Behaviours that were enabled at pause time are recorded, so components that were
		// already disabled stay disabled after OnResume.
		foreach (var component in pauseObjects)
		{
			// ポーズさせる
			component.enabled = false;
		}

        // 物理演算を止める.
		rigidBodies = Array.FindAll(GetComponentsInChildren<Rigidbody>(), obj => !obj.IsSleeping());
		// Only awake bodies are stored; each one's velocity is saved before Sleep so that OnResume
		// can give it back.
		velocities = new Vector3[rigidBodies.Length];
		for (int i = 0; i < rigidBodies.Length; i++)
		{
			velocities[i] = rigidBodies[i].velocity;
			rigidBodies[i].Sleep();
		}

        // パーティクルポーズ.
        particles = Array.FindAll(GetComponentsInChildren<ParticleSystem>(), obj => obj.isPlaying);
		   for (int i = 0; i < particles.Length; i++)
		{
			particles[i].Pause(true);
		}
	}
	
	/// <summary>
	/// リジュームの時に呼ばれる。
	/// </summary>
	private void OnResume ()
	{
		// ポーズでないなら何もしない
		if (pauseObjects == null)
		{
			return;
		}

        // ポーズさせたオブジェクトを戻す
		foreach (var component in pauseObjects)
		{
			// Objects destroyed while paused compare equal to null and are skipped.
			if (component != null)
			{
				component.enabled = true;
			}
		}

        // 物理演算を戻す
		for (int i = 0; i < rigidBodies.Length; i++)
		{
			if (rigidBodies[i] != null)
			{
				rigidBodies[i].WakeUp();
				// VelocityChange applies the saved velocity as an instant change, ignoring mass.
				rigidBodies[i].AddForce(velocities[i], ForceMode.VelocityChange);
			}
		}

		for (int i = 0; i < particles.Length; i++)
		{
			if (particles[i] != null)
			{
				particles[i].Play(true);
			}
		}

        // 初期化
		pauseObjects = null;
		// Clearing the arrays re-arms the guard at the top of OnPause for the next pause.
		rigidBodies = null;
		velocities = null;
		particles = null;
	}

    /// <summary>
	/// ポーズする.
	/// </summary>
	public static void Pause ()
	{
		if (IsPause)
		{
			return;
		}

        Time.timeScale = 0;

		IsPause = true;

		foreach (var target in targets)
		{
			target.OnPause();
		}
	}

	/// <summary>
	/// リジュームする.
	/// </summary>
	public static void Resume ()
	{
		if (IsPause == false)
		{
			return;
		}

		Time.timeScale = 1;
		
		IsPause = false;

		foreach (var target in targets)
		{
			target.OnResume();
		}
	}
}
