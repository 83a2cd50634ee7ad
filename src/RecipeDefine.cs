/*
 * Shared numeric settings for recipe screens: one animation speed and two scroll intervals.
 */
using UnityEngine;

public class RecipeDefine {	
	public static float AnimationSpeed = 0.2f;
	public static int ScroolInterval = 195;
	public static int ScroolLongInterval = 695;
}
