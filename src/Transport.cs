/*
 * Turns a transport's coordinate strings into a chain of board-cell entries. Build parses each
 * string into a data entry, then links each entry to its neighbours; dataSet is excluded from XML
 * serialization, so it exists only after Build runs.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;


[System.Serializable]
public class Transport
{
	public enum eTypes
	{
		ConveyorBelt,
		FillSegment,
	}
	
	public eTypes m_Type;
	public List<string> m_Coordinates;
	[XmlIgnore]public List<data> dataSet;
	
	public Transport()
	{
	}

	public void Build()
	{
		dataSet = new List<Transport.data>();
		
		foreach(string s in m_Coordinates)
		{
			data d = new data(s, this);
			dataSet.Add(d);
		}
		
		// Links go through Wrap with indices i+1 and i-1, so the first and last entries ask for
		// positions past the list ends.
		for(int i = 0; i < dataSet.Count; i++)
		{
			data curr = dataSet[i];
			curr.SetLinks(dataSet.Wrap(i+1), dataSet.Wrap(i-1));
		}
	}
	
	public class data
	{
		public Transport transport{get;private set;}
		
		public data next{get;private set;}
		public data prev{get;private set;}
		
		public BoardCell boardCell{get;private set;}
		public CRPair crIn {get; private set;}
		public CRPair crOut {get; private set;}
		
		public data(string s, Transport t)
		{
			transport = t;
			
			string[] vals = s.Split(',');
			
			foreach(string val in vals)
			{
				if(val.Length != 1)
				{
					CRPair pair;
					CRPair.TryParse(val, out pair);
					boardCell = Puzzle.get.GetBoardCell(pair);
				}
				else
				{
					// Single-character tokens before the cell token set the entry direction; those
					// after it set the exit direction.
					if(boardCell == null) crIn = new CRPair(val);
					else crOut = new CRPair(val);
				}
			}
		}
		
		public void SetLinks(data dNext, data dPrev)
		{
			next = dNext;
			prev = dPrev;
		}
		
		public void SetInOut(CRPair dirIn, CRPair dirOut)
		{
			crIn = dirIn;
			crOut = dirOut;
		}
	}
}
