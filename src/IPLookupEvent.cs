/// <summary>
/// <para>The region lookup has succeeded: ZRegionLookup.RegionInfo holds its answer.</para>
/// </summary>
public class IPLookupEvent : ZGameEvent
{
}
