/// <summary>
/// A board cell. Two cells are equal when row and col are, so List.Contains finds a new Index.
/// </summary>
public struct Index
{
	public int row;
	public int col;
	
	public Index(int row, int col)
	{
		this.row = row;
		this.col = col;
	}
	
	public override bool Equals(object obj)
	{
		return obj is Index && ((Index)obj).row == row && ((Index)obj).col == col;
	}
	
	public override int GetHashCode()
	{
		return row * 1000 + col;
	}
}
