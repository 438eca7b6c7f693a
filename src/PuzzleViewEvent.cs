/// <summary>
/// Game event carrying one of three view actions, set in the constructor and not changeable from
/// outside the class.
/// </summary>
public class PuzzleViewEvent : ZGameEvent {
    public enum actions {
        process,
        OverridePop,
        OverridePush_FullView
    }

    public PuzzleViewEvent(PuzzleViewEvent.actions eAction) {
        this.action = eAction;
    }

    public PuzzleViewEvent.actions action { get; private set; }
}
