using UnityEngine;
using System.Collections;

public class EatDropperPieceEvent : ZGameEvent {
  public PuzzlePiece dropperPiece;

  public EatDropperPieceEvent(PuzzlePiece dropperPiece) {
    this.dropperPiece = dropperPiece;
  }
}

public class DropperEaterManager : MonoBehaviour {
  public GameObject m_EaterPrefab;
  
  void OnEnable() {
    ZEventSystem.AddListener<EatDropperPieceEvent>(OnEatDropperPieceEvent);
  }

  void OnDisable() {
    ZEventSystem.RemoveListener<EatDropperPieceEvent>(OnEatDropperPieceEvent);
  }
  
  void OnEatDropperPieceEvent(EatDropperPieceEvent e) {
    if (e.dropperPiece != null && e.dropperPiece.gameObject != null) {
      StartCoroutine(crEatDropperPiece(e.dropperPiece.gameObject));
    }
  }

  /// <summary>
  /// The eater is built at the dropper's transform, then reparented to this manager so it survives
  /// the dropper's destruction below.
  /// </summary>
  IEnumerator crEatDropperPiece(GameObject dropperObject) {
    // Build eater under the drop down, and have him eat the dropper.
    GameObject eaterObject = Prefabber.Build(m_EaterPrefab, dropperObject.transform, false);
    eaterObject.transform.parent = transform;

    // Resumes only once the eater has started eating; without a GummyCharacterBuilder the dropper
    // is removed at once.
    yield return StartCoroutine(crWaitForEatSignal(eaterObject));

    // destroy the drop down right away, to prevent the squashing of pieces (bug #17541)
    ZDestroy.Destroy(dropperObject, 0f, true);

    // make sure that Gummy gets a lot of time to eat the Dropdown.
    // has showed issues of the Gummy close animation getting destroyed (CH72gl57)
    yield return new WaitForSeconds(2f);

    // Runs two seconds after the dropper goes, leaving time for the eater's closing animation.
    ZDestroy.Destroy(eaterObject, 0f, true);
  }

  IEnumerator crWaitForEatSignal(GameObject eaterObject) {
    GummyCharacterBuilder gummyBuilder = eaterObject.GetComponentInChildren<GummyCharacterBuilder>();
    if (gummyBuilder == null) {
      yield break;
    }

    // wait for the GummyCharacter component to get created;
    while (gummyBuilder.gummyCharacter == null) {
      yield return null;
    }

    // wait until the eat sequence begins
    while (!gummyBuilder.gummyCharacter.ParamGetBool(GummyCharacter.eParams.Eat)) {
      yield return null;
    }
  }
}
