/*
 * Game event telling listeners that a puzzle piece modifier was created, activated or destroyed,
 * with its type, prefab and board spot; the constructor sets every value, and the private setters
 * keep them read-only from outside.
 */
using UnityEngine;

public class PuzzlePieceModEvent : ZGameEvent{
    public enum actions{
        created,
        activated,
        destroyed
    }
    public GameObject prefab{get;private set;}
    public actions action{get;private set;}
    public BoardSpot bs { get; private set; }
    public PuzzlePieceMod puzzlePieceMod {
        get {
            // Looks the component up on every access: it returns null if the prefab has no
            // PuzzlePieceMod, and throws if the prefab is null.
            return prefab.GetComponent<PuzzlePieceMod>();
        }
    }
    public PuzzlePieceMod.eTypes eType{get;private set;}
    public PuzzlePieceModEvent(PuzzlePieceMod.eTypes eModType, GameObject ppmPrefab,PuzzlePieceModEvent.actions eAction, BoardSpot boardSpot) {
        eType = eModType;
		prefab=ppmPrefab;
		action=eAction;
        bs = boardSpot;
	}
}
