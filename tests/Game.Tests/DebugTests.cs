// The debug menus, the debug console and the sample tools, from the player's start.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class DebugTests : PlayerTest
{
	const string Menu = "HUDRoot/HUDCamera/Menu/";
	const string Overlay = "HUDRoot/HUDCamera/Overlay/";

	/// <summary>
	/// GetField returns null when no instance field has that name, so a mistyped name ends in a
	/// NullReferenceException rather than a null value.
	/// </summary>
	static object Field(object target, string name)
	{
		return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
	}

	static void SetField(object target, string name, object value)
	{
		target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
	}

	// the prefab placed as the scene would hold it
	static T Place<T>(string prefab) where T : Component
	{
		// The resource is cast to GameObject before GetComponent, so a path that loads something
		// else throws, and a prefab without T gives null.
		return ((GameObject)Object.Instantiate(Resources.Load(prefab))).GetComponent<T>();
	}

	[Fact]
	public void DebugMenuStepsItsSEListAndPlaysTheChosenSE()
	{
		Run("wait 900");
		Run("open DebugMenu");
		Run("wait 60");
		Assert.Contains("seLabel [UILabel] \"Decide\"", Player.Dump(Menu + "DebugMenu"));

		// From "Decide", one step left wraps to SE 185, and two steps right pass the wrap again
		// and land on SE 1.
		Run("call " + Menu + "DebugMenu OnClickedSELeft");
		Assert.Contains("seLabel [UILabel] \"" + ((SeNo)185) + "\"", Player.Dump(Menu + "DebugMenu"));
		Run("call " + Menu + "DebugMenu OnClickedSERight");
		Run("call " + Menu + "DebugMenu OnClickedSERight");
		Assert.Contains("seLabel [UILabel] \"" + (SeNo)1 + "\"", Player.Dump(Menu + "DebugMenu"));

		Run("call " + Menu + "DebugMenu OnclickedSEButton");
		// The chosen SE is checked by what the SEChannel AudioSource is playing, not by the label.
		AudioSource se = Player.Resolve("SoundManager/SEChannel").GetComponent<AudioSource>();
		Assert.True(se.isPlaying);
	}

	[Fact]
	public void DebugMenuHasNoStageListSoItsSceneButtonsStay()
	{
		// the stage list is read from the editor's folders: the player has none
		Run("wait 900");
		Run("open DebugMenu");
		Run("wait 60");
		Run("call " + Menu + "DebugMenu OnClickedSceneRight");
		Run("call " + Menu + "DebugMenu OnclickedSceneButton");
		Run("wait 60");
		// Stepping right and pressing the scene button change nothing: the label stays empty and
		// no GameMain is created.
		Assert.Contains("sceneLabel [UILabel] \"\"", Player.Dump(Menu + "DebugMenu"));
		Assert.StartsWith("no object", Player.Dump("HUDRoot/HUDCamera/Game/GameMain"));
	}

	[Fact]
	public void DebugMenuTipsButtonOpensTheTipsViewer()
	{
		Run("wait 900");
		Run("open DebugMenu");
		Run("wait 60");
		Run("call " + Menu + "DebugMenu OnClickedTipsButton");
		Run("wait 120");
		Assert.StartsWith("TipsTestMenu [TipsTestMenu", Player.Dump(Menu + "TipsTestMenu"));
		// The tips viewer replaces the debug menu instead of opening above it.
		Assert.StartsWith("no object", Player.Dump(Menu + "DebugMenu"));
	}

	[Fact]
	public void DbgMenuStaminaButtonRecoversOnTheServerAndTellsIt()
	{
		FirstLaunchToHome();
		Run("open DbgMenu");
		Run("wait 60");
		string output = Run("call " + Overlay + "DbgMenu OnClickedStaminaButton") + Run("wait 120");
		// The server's answer is written into the user model, and the header is updated to match.
		Assert.Equal(30, ModelManager.UserDataModel.stamina);
		Assert.Contains("staminaPointLabel [UILabel] \"30 / 30\"", Player.Dump(Menu + "DefaultHeader"));
		Assert.Contains("全回復しました", Player.Dump(Overlay + "PopUpMenu"));
	}

	[Fact]
	public void DbgMenuFullOpenButtonOpensTheStoriesOnTheServer()
	{
		FirstLaunchToHome();
		Run("open DbgMenu");
		Run("wait 60");
		Run("call " + Overlay + "DbgMenu OnClickedFullOpenButton");
		Run("wait 120");
		Assert.Contains("全開放しました", Player.Dump(Overlay + "PopUpMenu"));
	}

	[Fact]
	public void DbgMenuDataEraseClearsTheSavedDataBehindThePopUp()
	{
		FirstLaunchToHome();
		// The Guid is captured here and compared twice: it survives while the pop-up is open and
		// is cleared only after that pop-up closes.
		string guid = MenuDataModel.Instance.Guid;
		Assert.False(string.IsNullOrEmpty(guid));
		Run("open DbgMenu");
		Run("wait 60");
		Run("call " + Overlay + "DbgMenu OnClickedDataEraseButton");
		Run("wait 60");
		Assert.Contains("データを削除しました。", Player.Dump(Overlay + "PopUpMenu"));
		Assert.Equal(guid, MenuDataModel.Instance.Guid);

		Run("call " + Overlay + "PopUpMenu OnClickedCloseButton");
		Run("wait 300");
		// Closing the pop-up sends the player back to the boot menu.
		Assert.StartsWith("BootMenu [", Player.Dump(Menu + "BootMenu"));
		Assert.True(string.IsNullOrEmpty(MenuDataModel.Instance.Guid));
	}

	// the Boot scene's console; its toggle button shows the list and the input, whose return key submits
	const string DebugConsole = "HUDRoot/HUDCamera/GX4DebugConsole";

	[Fact]
	public void TheDebugConsoleRunsATypedCommandAndAnswersAnUnknownOne()
	{
		// The variable is reset in the finally block so that later tests, such as the
		// release-build test, see the console hidden.
		Environment.SetEnvironmentVariable("DEVELOPMENT_BUILD", "1");
		try
		{
			Run("wait 2");
			Run("call " + DebugConsole + " OnPressToggleButton");
			Run("call " + DebugConsole + "/TopRight/Input set_value help");
			Run("call " + DebugConsole + "/TopRight/Input Submit");
			// The dump escapes the list's line breaks as \n; the list ends with the echoed "help"
			// followed by the two lines it answered with.
			Assert.EndsWith("\\nhelp\\nhelp\\nclose\"\n", Player.Dump(DebugConsole + "/TopRight/List"));

			// The quotes keep "warp 3" as one value, space included.
			Run("call " + DebugConsole + "/TopRight/Input set_value \"warp 3\"");
			Run("call " + DebugConsole + "/TopRight/Input Submit");
			Assert.EndsWith("\\nwarp 3\\nコマンドは存在しません。\"\n", Player.Dump(DebugConsole + "/TopRight/List"));
		}
		finally { Environment.SetEnvironmentVariable("DEVELOPMENT_BUILD", null); }
	}

	[Fact]
	public void InAReleaseBuildTheDebugConsoleHidesItself()
	{
		Run("wait 2");
		// Without DEVELOPMENT_BUILD the console is present but inactive.
		Assert.Equal("GX4DebugConsole [GX4DebugConsole] (inactive)\n", Player.Dump(DebugConsole));
	}

	[Fact]
	public void LongTapTellsATapFromALongPress()
	{
		GameObject target = new GameObject("Target");
		Receiver receiver = target.AddComponent<Receiver>();
		LongTap tap = Place<LongTap>("LongTap");
		tap.target = target;
		tap.TapFunction = "Tapped";
		tap.LongTapFunction = "LongTapped";
		// UICamera.fallThrough gives the LongTap the touches that hit no other widget, so a touch
		// in the middle of the screen reaches it.
		UICamera.fallThrough = tap.gameObject;

		// A 5-frame touch counts as a tap and a 30-frame one as a long press; the receiver's
		// method names are the strings set above.
		Run("touch 640 360 5");
		Assert.Equal(new string[] { "Tapped" }, receiver.Calls.ToArray());
		Run("touch 640 360 30");
		Assert.Equal(new string[] { "Tapped", "LongTapped" }, receiver.Calls.ToArray());
	}

	public class Receiver : MonoBehaviour
	{
		public List<string> Calls = new List<string>();
		void Tapped(GameObject go) { Calls.Add("Tapped"); }
		void LongTapped(GameObject go) { Calls.Add("LongTapped"); }
	}

	[Fact]
	public void TestTweenSwellsOnSpaceAndSettlesBack()
	{
		TestTween tween = Place<TestTween>("TestTween");
		Run("wait 1");
		Run("key Space 1");
		// 1000 degrees a second: the half sine takes 0.18 s
		Run("wait 3");
		// Three frames in, the swell is past 1.2; ten frames later the scale is back to 1.
		Assert.True(tween.transform.localScale.x > 1.2f);
		Run("wait 10");
		Assert.Equal(1f, tween.transform.localScale.x, 3);
	}

	[Fact]
	public void TheDebugCameraFollowsItsTarget()
	{
		CameraScriptForDebug cam = Place<CameraScriptForDebug>("CameraScriptForDebug");
		// the scene's target stands apart from the camera
		Transform target = (Transform)Field(cam, "TargetTrans");
		// With worldPositionStays false the target keeps its local values as world values and no
		// longer moves with the camera.
		target.SetParent(null, false);
		Run("wait 1");
		Vector3 before = cam.transform.position;
		target.position += new Vector3(0f, 0f, 5f);
		Run("wait 1");
		Assert.Equal(before.z + 5f, cam.transform.position.z, 3);
		// The camera must follow the full 5 units along z within one frame and still face the
		// target to within 10 degrees.
		Assert.True(Vector3.Angle(cam.transform.forward, target.position - cam.transform.position) < 10f);
	}

	[Fact]
	public void AssetBundleTestLoadsAPlaceholderBundle()
	{
		AssetBundleTest test = Place<AssetBundleTest>("AssetBundleTest");
		Object loaded = null;
		bool done = false;
		test.StartCoroutine(test.LoadAssetEX("Recipe", o => { loaded = o; done = true; }));
		Run("wait 10");
		// Done is checked first, so a missing callback fails here rather than as a null name.
		Assert.True(done);
		Assert.Equal("Recipe", loaded.name);
	}

	[Fact]
	public void MotionTesterPlaysAnAttacksMotionAndMoveAtTheirDelays()
	{
		MotionTester tester = Place<MotionTester>("MotionTester");
		Run("wait 30");
		// the prefab's attack list: one hammer attack, a motion after 0.1 s and an upward jump after 0.2 s
		AttackData attack = ScriptableObject.CreateInstance<AttackData>();
		attack.AttackName = "HammerAttackA";
		attack.LifeTime = 1f;
		attack.FadeStartTime = 0.8f;
		MotionData motion = new MotionData();
		motion.Name = "HammerAttackA";
		motion.DelayTime = 0.1f;
		MoveData move = new MoveData();
		move.DelayTime = 0.2f;
		move.MoveDirection = ForceType.UP_VELOCITY;
		move.Strength = 4f;
		SetField(attack, "Motion", new MotionData[] { motion });
		SetField(attack, "Move", new MoveData[] { move });
		// These four fields are read with NonPublic alone; each gets an empty array of its element
		// type, so the attack has no hits, effects or sounds to run.
		foreach (string empty in new string[] { "Hit", "Effect", "SoundEffect", "Voice" })
			SetField(attack, empty, Array.CreateInstance(typeof(AttackData).GetField(empty, BindingFlags.Instance | BindingFlags.NonPublic).FieldType.GetElementType(), 0));
		SetField(tester, "AttackDataList", new AttackData[] { attack });

		tester.Do("HammerAttackA");
		Animator animator = tester.GetComponent<Animator>();
		Run("wait 3");
		// Three frames in, the 0.1 s motion delay has not passed yet.
		Assert.False(animator.GetCurrentAnimatorStateInfo(0).IsName("HammerAttackA"));
		Run("wait 6");
		Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("HammerAttackA"));
		// The motion has started, but the body still falls because the 0.2 s upward move has not
		// come.
		Assert.True(tester.GetComponent<Rigidbody>().velocity.y < 0f);
		Run("wait 4");
		// The upward move of strength 4 has now acted, leaving an upward velocity above 3.
		Assert.True(tester.GetComponent<Rigidbody>().velocity.y > 3f);
	}

	[Fact]
	public void UITesterStartsAndReportsItselfReady()
	{
		UITester tester = Place<UITester>("UITester");
		Run("wait 1");
		// Initialized is still false after one frame and becomes true only on the second.
		Assert.False((bool)Field(tester, "Initialized"));
		Run("wait 1");
		Assert.True((bool)Field(tester, "Initialized"));
	}
}
