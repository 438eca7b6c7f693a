/// <summary>
/// A board column and row. Levels write a cell as "col:row" and a direction as one letter: U, D, L or R
/// (rows count downward).
/// </summary>
public struct CRPair
{
	public readonly int col;
	public readonly int row;

	public CRPair(int nCol, int nRow)
	{
		col = nCol;
		row = nRow;
	}

	public CRPair(string s)
	{
		if (s.Length == 1)
		{
			this = Direction(s[0]);
			return;
		}
		if (!TryParse(s, out this))
			throw new System.FormatException("Not a cell: " + s);
	}

	static CRPair Direction(char c)
	{
		switch (char.ToUpperInvariant(c))
		{
			case 'U': return new CRPair(0, -1);
			case 'D': return new CRPair(0, 1);
			case 'L': return new CRPair(-1, 0);
			case 'R': return new CRPair(1, 0);
		}
		throw new System.FormatException("Not a direction: " + c);
	}

	public static bool TryParse(string s, out CRPair pair)
	{
		pair = new CRPair();
		string[] parts = s == null ? new string[0] : s.Split(':');
		int nCol, nRow;
		if (parts.Length != 2 || !int.TryParse(parts[0], out nCol) || !int.TryParse(parts[1], out nRow))
			return false;
		pair = new CRPair(nCol, nRow);
		return true;
	}

	public CRPair Min(CRPair other)
	{
		return new CRPair(System.Math.Min(col, other.col), System.Math.Min(row, other.row));
	}

	public CRPair Max(CRPair other)
	{
		return new CRPair(System.Math.Max(col, other.col), System.Math.Max(row, other.row));
	}
}
