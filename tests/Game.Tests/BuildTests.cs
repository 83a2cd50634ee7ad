// Small parts of the game's own libraries, built and run.
using System;
using System.Collections;
using System.Collections.Generic;
using NORVIRIX;
using UnityEngine;
using Xunit;

public class BuildTests : GameTest
{
	[Serializable]
	class Sample
	{
		public string name;
		public List<int> values = new List<int>();
	}

	/// <summary>
	/// Sample holds a string and a list, so the test can check that the copy's nested list is a new
	/// object as well as the outer one.
	/// </summary>
	[Fact]
	public void DeepCopyHelperGivesAnEqualCopyThatIsNotTheSameObject()
	{
		Sample src = new Sample();
		src.name = "ジェニー";
		src.values.Add(3);
		src.values.Add(5);

		Sample copy = DeepCopyHelper.DeepCopy(src);

		Assert.NotSame(src, copy);
		// A second list object shows the copy reaches below the top object, and the next two
		// asserts show the contents still match.
		Assert.NotSame(src.values, copy.values);
		Assert.Equal(src.name, copy.name);
		Assert.Equal(src.values, copy.values);
	}

	[Fact]
	public void BitUtilityReadsBackABitSetInTheBytes()
	{
		byte[] bytes = new byte[8];
		// Byte 4 gets bit 3, so bytes 4..7 are 08 00 00 00; reading from index 4 yields 8, so byte
		// 4 is the lowest byte.
		bytes[4] |= 1 << 3;
		int index = 4;

		Assert.Equal(8, BitUtility.BytesToInt(bytes, ref index));
		// The index is passed by ref and moves past the four bytes read, from 4 to 8.
		Assert.Equal(8, index);
		// 33 rounds up to the next power of two, 64.
		Assert.Equal(64, BitUtility.GetUpperPowerOf2(33));
	}

	[Fact]
	public void CoroutineManagerRunsACoroutineAcrossFrames()
	{
		List<int> frames = new List<int>();
		CoroutineManager.StartCR(Record(frames));
		// StartCR runs the coroutine up to its first yield at once, so frame 0 is recorded before
		// any frame passes.
		Assert.Equal(new int[] { 0 }, frames);

		PlayerLoop.Frame();
		PlayerLoop.Frame();
		PlayerLoop.Frame();

		// The first two frames add entries 1 and 2; the third resumes the loop past its last pass
		// and ends it, adding nothing.
		Assert.Equal(new int[] { 0, 1, 2 }, frames);
	}

	static IEnumerator Record(List<int> frames)
	{
		for (int i = 0; i < 3; i++)
		{
			frames.Add(Time.frameCount);
			yield return null;
		}
	}

	[Fact]
	public void HSVColorConvertsAColourBothWays()
	{
		// For (1, 0.5, 0) the maximum is 1 and the minimum 0, so the hue is 60 × (0.5 − 0) / 1 =
		// 30 degrees, with saturation and value both 1.
		Vector3 hsv = HSVColor.RGBtoHSV(1f, 0.5f, 0f);
		Assert.Equal(30f, hsv.x, 3);
		Assert.Equal(1f, hsv.y, 3);
		Assert.Equal(1f, hsv.z, 3);

		Vector3 rgb = HSVColor.HSVtoRGB(hsv);
		Assert.Equal(1f, rgb.x, 3);
		Assert.Equal(0.5f, rgb.y, 3);
		Assert.Equal(0f, rgb.z, 3);
	}
}
