/// <summary>
/// Serializable timed fill settings, and a runtime wrapper that pairs them with a per-move
/// calculation flag starting false.
/// </summary>
[System.Serializable]
public class TimedFillData
{
	public string 		m_FillID;
	public int			m_StartTime;
	public float		m_ChanceIncrement;
	public float		m_StartingChance = 100.0f;
}

public class TimedFill
{
	public TimedFillData	m_pData;
	public bool				m_bCalcForThisMove;
	
	public TimedFill( TimedFillData pData )
	{
		m_pData 			= pData;
		m_bCalcForThisMove 	= false;
	}
}
