/*
 * Holds board state and the pause and result panel. Grid keeps parallel arrays of rows by columns,
 * sized from G.rows and G.cols. init must run before Set or any reset. Panel_Win answers lose,
 * setScore, pause and resume messages by swapping panels and driving a SpringPanel.
 */
using UnityEngine;

public class Grid : MonoBehaviour
{
	public GameObject[,] parent;
	public GameObject[,] grid;
	public UISprite[,] sprites;
	public int[,] nums;
	
	public int[,] colors;
	
	
	int _rows;
	int _cols;
	
	public void init()
	{
		parent = new GameObject[G.rows, G.cols];
		grid = new GameObject[G.rows, G.cols];
		sprites = new UISprite[G.rows, G.cols];
		nums = new int[G.rows, G.cols];
		colors = new int[G.rows, G.cols];
		reset();
	}
	
	public void Set(int row, int col, GameObject block, int type)
	{
		grid[row, col] = block;
		
		// Each block must have a child named inner with a UISprite. The sprite starts hidden, and
		// reset hides it again.
		sprites[row, col] = block.transform.FindChild("inner").GetComponent<UISprite>();
		sprites[row, col].enabled = false;
		// nums and colors both start as the block type and are cleared together.
		nums[row, col] = type;
		
		colors[row, col] = type;
	}
	
	public void reset()
	{
		for (int row = 0; row < G.rows; row++)
		{
			for (int col = 0; col < G.cols; col++)
			{
				if (sprites[row, col] != null)
				{
					sprites[row, col].enabled = false;
				}
				grid[row, col] = null;
				sprites[row, col] = null;
				nums[row, col] = 0;
				
				colors[row, col] = 0;
			}
		}
	}
	
	/// <summary>
	/// Clears a cell's values but keeps its block object.
	/// </summary>
	public void resetNum(int x, int y)
	{
		nums[x, y] = 0;
		colors[x, y] = 0;
	}
	
	public void resetGrid(int x, int y)
	{
		nums[x, y] = 0;
		colors[x, y] = 0;
		// grid[x, y] must be non-null, because the block itself is also sent reset.
		grid[x, y].SendMessage("reset");
	}
}

public class Panel_Win : MonoBehaviour
{	
	public GameObject pausePanel;
	public GameObject gameEndPanel;
	public SpringPanel spring;
	public UILabel score;
	
	int animalNum;

	void Start()
	{
		pausePanel.transform.localPosition = new Vector3(0f,-200f,-1f);
		gameEndPanel.transform.localPosition = new Vector3(0f,0f,-1f);
	}
	
	void Update()
	{
	}
	void lose(int num)
	{
		// A strength of 50 snaps back to x 0 first. Then aniAnim springs slowly, at strength 3, to
		// the lost animal's slot.
		spring.target.x = 0f;
		spring.strength = 50f;
		spring.enabled = true;
		
		animalNum = num;
		Vars.animalNum = num;
		
		
		pausePanel.SetActive(false);
		gameEndPanel.SetActive(true);
		
		Invoke("aniAnim",1f);
	}
	void setScore(int num)
	{
		score.text = num.ToString();
	}
	
	void aniAnim()
	{
		// Slots are 200 units apart, so animal 4 moves the panel to x -600.
		spring.target.x = (animalNum-1)*-200;
		spring.strength = 3f;
		spring.enabled = true;
	}
	
	void pause()
	{
		pausePanel.SetActive(true);
		gameEndPanel.SetActive(false);
	}
	
	void setSound()
	{
	}
	
	void resume()
	{
		// A GameResume message goes to whichever manager exists in the scene. The panel is then
		// moved off screen to x 2000.
		if(GameObject.Find("GameManager")) GameObject.Find("GameManager").SendMessage("GameResume");
		if(GameObject.Find("MultiManager")) GameObject.Find("MultiManager").SendMessage("GameResume");
		transform.localPosition = new Vector3(2000f,0f,-1f);
	}
}
