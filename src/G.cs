/*
 * Holds static values shared across scenes, including the board size that Grid.init uses.
 */
using UnityEngine;

public class G
{
	public static int stageNum = 1;
	public static float r = 70f;
	public static int rows = 10;
	public static int cols = 10;
	public static int loadMap = 0;
	public static bool viewStage = false;
}
