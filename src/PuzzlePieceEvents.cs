/*
 * Defines ZGameEvent subclasses that carry a PuzzlePiece, set once in the constructor and
 * read-only afterwards. The post-move check event instead starts empty and add keeps the first
 * non-null piece it gets, ignoring later ones; add returns whether a piece is now held. The motion
 * event also stores a kind from its enum, and only its second constructor sets speed and
 * direction, otherwise left at 0 and the zero vector.
 */
using UnityEngine;public class PuzzlePiecePostMoveCheckEvent:ZGameEvent {public PuzzlePiecePostMoveCheckEvent(){}public PuzzlePiece pp {get;private set;}public bool isSet{get{return pp != null;}}public bool add(PuzzlePiece ppAdd){if(pp == null){pp = ppAdd;}return pp != null;}}public class PuzzlePieceWillDieEvent:ZGameEvent {public PuzzlePieceWillDieEvent(PuzzlePiece Piece){pp = Piece;}public PuzzlePiece pp {get;private set;}}public class PuzzlePieceCreated:ZGameEvent {public PuzzlePieceCreated(PuzzlePiece Piece){pp = Piece;}public PuzzlePiece pp {get;private set;}}public class PuzzlePieceUpdated:ZGameEvent {public PuzzlePieceUpdated(PuzzlePiece Piece){pp = Piece;}public PuzzlePiece pp {get;private set;}}public class PuzzlePieceDragTargetHitEvent:ZGameEvent {public PuzzlePieceDragTargetHitEvent(PuzzlePiece pPuzzlePiece){m_pPuzzlePiece = pPuzzlePiece;}public PuzzlePiece m_pPuzzlePiece{get;private set;}}public class PuzzlePieceMotionEvent:ZGameEvent {public enum types{stackhit,startMoving,stopMoving,startMovingBS,stopMovingBS,}public PuzzlePieceMotionEvent(PuzzlePiece Piece,PuzzlePieceMotionEvent.types t){pp = Piece;type =t;}public PuzzlePieceMotionEvent(PuzzlePiece Piece,PuzzlePieceMotionEvent.types t,float fSpeed, Vector3 vDir):this(Piece,t){speed = fSpeed;dir = vDir;}public PuzzlePiece pp {get;private set;}public PuzzlePieceMotionEvent.types type {get;private set;}public float speed {get;private set;}public Vector3 dir {get;private set;}}
/// <summary>
/// Follows the same single-piece pattern as the events above, but exposes the piece as
/// m_pPuzzlePiece rather than pp.
/// </summary>
public class PuzzlePieceHitWhileInvinsibleEvent:ZGameEvent {
	public PuzzlePieceHitWhileInvinsibleEvent(PuzzlePiece pPuzzlePiece){m_pPuzzlePiece = pPuzzlePiece;}
	/// <summary>
	/// Because the setter is private, only the constructor assigns this property.
	/// </summary>
	public PuzzlePiece m_pPuzzlePiece { get; private set; }
}
