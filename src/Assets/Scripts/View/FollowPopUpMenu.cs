/*
 * An empty overlay type built on UIBase, with no behavior of its own.
 */
using UnityEngine;

public class FollowPopUpMenu : UIBase {
}
