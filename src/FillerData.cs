/*
 * Serializable holder for coordinate and fill strings and timed fill entries.
 */
using System.Collections.Generic;

[System.Serializable]
public class FillerData
{
	public string[] 			m_Coordinates;

	public string[] 			m_Fill;
	public string[] 			m_FillLoop;
	
	public List<TimedFillData>	m_TimedFillDataList;
}
