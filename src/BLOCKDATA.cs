using UnityEngine;

public class BLOCKDATA
{
	// num[i][j]: i is the x offset and j the y offset of a cell. Rotation 0 of types 1 to 9.
	static int[][][] shapes = 
	{
		null,
		new int[][] { new int[] {1} },
		new int[][] { new int[] {1,1} },
		new int[][] { new int[] {1,0}, new int[] {1,1} },
		new int[][] { new int[] {1,1}, new int[] {1,1} },
		new int[][] { new int[] {1,1,1} },
		new int[][] { new int[] {1,1,1,1} },
		new int[][] { new int[] {1,1,1,1,1} },
		new int[][] { new int[] {1,1,1}, new int[] {1,0,0}, new int[] {1,0,0} },
		new int[][] { new int[] {1,1,1}, new int[] {1,1,1}, new int[] {1,1,1} }
	};
	
	// The brick sprites' colours, the same values Panel_guest keeps.
	static float[] r = {71,240,1,251,254,161,221,206,211};
	static float[] g = {36,192,186,124,117,214,60,84,119};
	static float[] b = {25,1,199,191,121,41,65,246,1};
	
	/// <summary>
	/// A new array on each call, turned a quarter each rotation step, so callers may write into it.
	/// </summary>
	public static int[][] get(int type, int rotation)
	{
		int[][] num = rotate(shapes[type], 0);
		for(int i = 0; i < rotation % 4; i++)
		{
			num = rotate(num, 1);
		}
		return num;
	}
	
	static int[][] rotate(int[][] src, int turn)
	{
		int rows = turn == 0 ? src.Length : src[0].Length;
		int cols = turn == 0 ? src[0].Length : src.Length;
		int[][] num = new int[rows][];
		for(int i = 0; i < rows; i++)
		{
			num[i] = new int[cols];
			for(int j = 0; j < cols; j++)
			{
				num[i][j] = turn == 0 ? src[i][j] : src[src.Length - 1 - j][i];
			}
		}
		return num;
	}
	
	public static Color GetColor(int n)
	{
		if(n > 8)
		{
			n -= 8;
		}
		return new Color(r[n]/255f, g[n]/255f, b[n]/255f);
	}
}
