/// <summary>
/// Event class with no payload; only its type distinguishes it.
/// </summary>
public class AffirmationPopupEvent : ZGameEvent { }
