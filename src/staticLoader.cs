/*
 * Static fields shared across scenes; dungeonLevelNum is 1 until it is assigned.
 */
using UnityEngine;

public static class staticLoader {
	public static string heroObj;
	public static profile _gameProfile;
	public static int dungeonLevelNum = 1;
}
