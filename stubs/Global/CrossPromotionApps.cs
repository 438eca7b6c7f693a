// Stand-in for the cross-promotion ad service: the promotions it holds per event, and each app image as a blank texture.
using System.Collections.Generic;
using UnityEngine;

public class CrossPromotionApps
{
    public class CCrossPromoEventInfo
    {
        public string MapImage;
    }

    public static CrossPromotionApps instance { get; } = new CrossPromotionApps();

    /// <summary>The promotions by event name, as the service would have fetched them.</summary>
    public readonly Dictionary<string, CCrossPromoEventInfo> promotions = new Dictionary<string, CCrossPromoEventInfo>();

    public CCrossPromoEventInfo GetCrossPromotionForEvent(string eventName)
    {
        return promotions.TryGetValue(eventName, out CCrossPromoEventInfo info) ? info : null;
    }

    public Texture GetAppTexture(string image) { return new Texture2D { name = image }; }
}
