/*
 * Declares an empty menu screen that takes all of its behaviour from UIBase.
 */
using UnityEngine;

public class FollowListMenu : UIBase {
}
