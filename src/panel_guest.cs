/*
 * Mirrors the opponent's board as a grid of small sprites that Start builds once, sized G.rows by
 * G.cols, and updates it from message text. addBlock colours cells, remove clears cells in groups
 * with a short delay between groups, and setScore shows the remaining points out of 500 and scales
 * the gauge. startPlay shows the opponent's icon, flag and name once per round, until reset clears
 * isStart. Each cell index passes through parseCell, which rejects anything outside the grid.
 */
using UnityEngine;
using System.Collections;

public class Panel_guest : MonoBehaviour {
	public GameObject parent;
	public GameObject cubePrefab;
	private UISprite[,] sprites;
	public UISprite icon;
	public UILabel score;
	public UILabel guestName;
	
	public UISprite guage;
	public UISprite flag;
	
	public GameObject iconBg;
	public GameObject cubeBg;
	/// <summary>
	/// The gauge width in pixels at a score of 500; setScore scales it linearly.
	/// </summary>
	private float guageFull = 120f;
	private bool isStart = false;
	
	private float removeMotionDelay = 0.035f;
	/// <summary>
	/// Colour components from 0 to 255 for block types 0 to 8, read at the same index from r, g and
	/// b; getColor divides each by 255.
	/// </summary>
	private float[] r  = {71,240,1,251,254,161,221,206,211};
	private float[] g = {36,192,186,124,117,214,60,84,119};
	private float[] b = {25,1,199,191,121,41,65,246,1};
	// Use this for initialization
	void Start () {
		sprites = new UISprite[G.rows,G.cols];
		
		
		for(int i=0;i<G.cols;i++){
			for(int j=0;j<G.rows;j++){
				// The first sprite index sets the x position and the second the y position,
				// although the bounds come from G.rows and G.cols.
				makeCube(j,i,0);
			}
		}
		iconBg.SetActive(false);
		cubeBg.SetActive(false);
	}

	public void reset(){
		for(int i=0;i<G.cols;i++){
			for(int j=0;j<G.rows;j++){
				// Cells are reset to type 1's colour and hidden, so a hidden cell keeps that
				// colour until addBlock recolours it.
				sprites[j,i].color = getColor(1);
				sprites[j,i].enabled = false;
			}
		}
		icon.enabled = false;
		score.text = "500";
		// This overwrites the "500" set on the line above.
		score.text =  "0/500"; 
		score.enabled = false;
		isStart = false;
		guage.width = (int)guageFull;
		iconBg.SetActive(false);
		cubeBg.SetActive(false);
	}
	
	public void startPlay(string lvl){
		// Keeps repeated LEVEL messages from redoing the setup; reset clears the flag for the next
		// round.
		if(isStart)return;
		isStart = true;
		for(int i=0;i<G.cols;i++){
			for(int j=0;j<G.rows;j++){
				
			}
		}
		iconBg.SetActive(true);
		cubeBg.SetActive(true);
		icon.enabled = true;
		icon.spriteName = "animal_"+lvl;
		score.enabled = true;
		
		flag.spriteName = Vars.guestCountry.ToLower()+"-hd";
		Font tFont = Vars.gpgmanager.getFont(Vars.guestName);
		// If no font matches the guest's name, the font for "a" is used and the name is shown as
		// "PLAYER".
		if(tFont==null){
			tFont = Vars.gpgmanager.getFont("a");
			guestName.trueTypeFont = tFont;
			guestName.text = "PLAYER";
		}else{
			guestName.trueTypeFont = tFont;
			guestName.text = Vars.guestName;
		}
	}
	public void setScore(string num){
		score.text = num;
		// For num "120" the label reads "380/500" and the gauge width is 120/500*120 = 28.8,
		// truncated to 28. Text that is not a number throws a FormatException.
		score.text = ""+(500-int.Parse(num))+"/500";
		guage.width = (int)(int.Parse(num)/500f*guageFull); 
	}
	
	
	private void makeCube(int x,int y,int type){
		GameObject child = NGUITools.AddChild(parent,cubePrefab);
		// 이름
		child.name =  "cube"+x+y;
		child.GetComponent<UISprite>().width = 14;
		child.GetComponent<UISprite>().height = 14;
		// Positions start at -90 and step by 20, so index 3 sits at -30; 14-pixel cubes at a
		// 20-pixel step leave a 6-pixel gap.
		child.transform.localPosition = new Vector3(-90+(x*20),(-90+(y*20)),0);
		sprites[x,y] = child.GetComponent<UISprite>();
	}
	
	public void addBlock(string str){
		string[] arr = str.Split(":"[0]);
		
		// Entries are separated by ':', and the last piece is skipped, so messages must end with
		// ':'. For example, "235:" colours cell (2,3) with type 5.
		for(int i=0;i<arr.Length-1;i++){
			
			int xx;
			int yy;
			int type;
			if(arr[i].Length < 3 || !parseCell(arr[i], out xx, out yy))continue;
			if(!int.TryParse(arr[i].Substring(2,1), out type))continue;
			// The type is one digit, so only 9 is remapped, to 1; the range check then guards the
			// colour arrays.
			if(type>8)type-=8;
			if(type < 0 || type >= r.Length)continue;
			sprites[xx,yy].enabled=true;
			sprites[xx,yy].color = getColor(type);
				
		}
	}

	public void removeBlock(string str){
		StartCoroutine(remove(str));
	}
	
	IEnumerator remove(string str){
		string[] arr = str.Split(":"[0]);
		
		
		// Groups are separated by ':' and cells within a group by ','; both levels skip the last
		// piece. For example, "12,13,:45,:" hides cells (1,2) and (1,3), then waits 0.035 s before
		// hiding (4,5).
		for(int i=0;i<arr.Length-1;i++){
			string[] cells = arr[i].Split(","[0]);
			for(int j=0;j<cells.Length-1;j++){
				int xx;
				int yy;
				if(!parseCell(cells[j], out xx, out yy))continue;
				
				sprites[xx,yy].enabled=false;
			
			}
			yield return new WaitForSeconds(removeMotionDelay);
		}
	
	}
	// Update is called once per frame
	void Update () {
	
	}
	private Color getColor(int type){
		return new Color(r[type]/255f,g[type]/255f,b[type]/255f);
	}
	
	private bool parseCell(string s, out int xx, out int yy){
		xx = 0;
		yy = 0;
		// Each coordinate is a single digit, so only indices 0 to 9 can be reached. The method
		// returns false for a short string, a non-digit or an index outside the sprite array.
		return s.Length >= 2
			&& int.TryParse(s.Substring(0,1), out xx)
			&& int.TryParse(s.Substring(1,1), out yy)
			&& xx >= 0 && xx < sprites.GetLength(0)
			&& yy >= 0 && yy < sprites.GetLength(1);
	}
}
