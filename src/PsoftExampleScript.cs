/*
 * Turns mouse and touch input into deformation of a PsoftBody soft body, and handles the sliders,
 * coin reward and tutorial progress tied to it. FixedUpdate raycasts up to three touches and calls
 * DeformAtPoint on any PsoftBody hit, with force set by game mode and the inverse flag, then
 * recalculates the body's normals when allowed. Update only tracks mouse press and release for the
 * tapped flag and sound. On release or a missed first touch, TapLost pays coins in free game using
 * the multiplier that ShowX50 builds from xTaps.
 */
using UnityEngine;
using System.Collections;

public class PsoftExampleScript : MonoBehaviour {
  public bool isActivity;
  public PsoftBody myBody;
  private GameController gameController;
  private SoundPlayer soundPlayer;
  private Tutorial tutorial;
  public bool isInverse;
  public GameObject[] inverseLocks;
  public GameObject[] pushLocks;
  public UISlider squishSlider;
  public UISlider fingerSlider1;
  public UISlider fingerSlider2;
  private Ray ray;
  private RaycastHit hit;
  private PsoftBody hitBody;
  private int iters;
  private int taps;
  public bool isToGive;
  public int xTaps;
  public UILabel x50text;
  public GameObject coinParent;
  public GameObject coinPrefab;
  private UIWidget parentWidget;
  private int w_;
  private int h_;
  private float x_;
  private float y_;
  public bool canRenormal;
  public bool isSquishTapped;
  public float timer;
  private int originalIters;
  public float impactForce = 0.5f;
  public float impactScale = 1f;
  public int x50 = 1;
  public float custForceMult = 1f;

  private void Start() {
    gameController = GameController.Instance;
    soundPlayer = SoundPlayer.Instance;
    tutorial = Tutorial.Instance;
  }

  private IEnumerator Lerping() {
    while (true) {
      yield return new WaitForSeconds(0.05f);
    }
  }

  private void OnDisable() {
    StopAllCoroutines();
  }

  private void OnEnable() {
  }

  /// <summary>
  /// Expects inverseLocks and pushLocks to hold at least two objects each and shows one pair while
  /// hiding the other; isInverse then lowers impactForce in FixedUpdate and is passed to
  /// DeformAtPoint.
  /// </summary>
  public void ActivateInverse() {
    isInverse = true;
    inverseLocks[0].SetActive(true);
    inverseLocks[1].SetActive(true);
    pushLocks[0].SetActive(false);
    pushLocks[1].SetActive(false);
  }

  public void DisableInverse() {
    isInverse = false;
    inverseLocks[0].SetActive(false);
    inverseLocks[1].SetActive(false);
    pushLocks[0].SetActive(true);
    pushLocks[1].SetActive(true);
  }

  /// <summary>
  /// Maps slider value to scale and height together; for example 8 gives scale 0.2 + 0.8 = 1.0 and
  /// y = 2.44 + 1.28 = 3.72.
  /// </summary>
  public void SetSquishSize(float newSquishSize) {
    if (myBody) {
      isActivity = true;
      float scale = 0.2f + newSquishSize / 10f;
      myBody.gameObject.transform.localScale = new Vector3(scale, scale, scale);
      myBody.gameObject.transform.localPosition = new Vector3(0f, 2.44f + 0.16f * newSquishSize, 0f);
    }
  }

  public void ResetSquishSize(float value) {
    SetSquishSize(value);
    squishSlider.value = value;
  }

  /// <summary>
  /// Takes the scale directly and rebuilds the same height as SetSquishSize: scale 1.0 gives (1.0 -
  /// 0.2) * 1.6 = 1.28, matching slider value 8.
  /// </summary>
  public void SetTransformByScale(float value) {
    myBody.gameObject.transform.localScale = new Vector3(value, value, value);
    myBody.gameObject.transform.localPosition = new Vector3(0f, 2.44f + (value - 0.2f) * 1.6f, 0f);
  }

  /// <summary>
  /// impactScale multiplies the 0.7 passed to DeformAtPoint; a value of 1 gives 1.0, a value of 0
  /// gives 0.5.
  /// </summary>
  public void SetFingerSize(float newFingerSize) {
    isActivity = true;
    impactScale = 0.5f + newFingerSize / 2f;
  }

  public void ResetFingerSize(float value) {
    SetFingerSize(value);
    fingerSlider1.value = value;
    fingerSlider2.value = value;
  }

  public void ResetTimer() {
    timer = 0f;
  }

  /// <summary>
  /// Clearing isToGive limits payout to once per tap; coins need more than 5 xTaps. The mouse
  /// position becomes a 0..1 viewport value, then a position centred on the parent widget: width
  /// 800 and viewport x 0.75 give 600 - 400 = 200.
  /// </summary>
  public void GiveCoin() {
    if (isToGive) {
      if (xTaps > 5) {
        parentWidget = coinParent.GetComponent<UIWidget>();
        Vector3 screenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0f);
        Vector3 viewportPoint = Camera.main.ScreenToViewportPoint(screenPoint);
        w_ = parentWidget.width;
        h_ = parentWidget.height;
        x_ = viewportPoint.x * w_ - w_ / 2f;
        y_ = viewportPoint.y * h_ - h_ / 2f;
        for (int i = 0; i < x50; i++) {
          GameObject coin = Instantiate<GameObject>(coinPrefab, coinParent.transform);
          coin.transform.localPosition = new Vector3(x_, y_, 0f);
        }
      }
      isToGive = false;
    }
  }

  /// <summary>
  /// One step per 20 taps, capped at 80, with tiers: each step above 50 adds 1, each two steps from
  /// 31 to 50 add 1, and every three steps up to 30 add 1. 1000 taps give 50 steps, so 1 + 10 + 10
  /// = 21; 1600 taps give 80 steps, 1 + 30 + 10 + 10 = 51, clamped to 50 and shown fully opaque.
  /// </summary>
  public void ShowX50() {
    x50 = 1;
    int steps = xTaps / 20;
    if (steps > 80) {
      steps = 80;
    }
    if (steps > 50) {
      x50 += steps - 50;
      steps = 50;
    }
    if (steps > 30) {
      x50 += (steps - 30) / 2;
      steps = 30;
    }
    if (steps > 0) {
      x50 += steps / 3;
    }
    if (x50 >= 50) {
      x50 = 50;
      x50text.color = new Color(1f, 1f, 1f, 1f);
    } else {
      x50text.color = new Color(1f, 1f, 1f, 0.6f);
    }
    x50text.text = "x" + x50;
  }

  /// <summary>
  /// GiveCoin must run before xTaps is cleared so its tap-count check still sees this tap's count;
  /// ShowX50 then puts the label back to x1.
  /// </summary>
  private void TapLost() {
    soundPlayer.DestroyAllSounds();
    isSquishTapped = false;
    if (gameController.isFreeGame) {
      GiveCoin();
      xTaps = 0;
      ShowX50();
    }
  }

  private void Update() {
    timer += Time.deltaTime;
    if (Input.GetMouseButtonDown(0) && gameController.isGame) {
      ray = Camera.main.ScreenPointToRay(Input.mousePosition);
      if (Physics.Raycast(ray, out hit)) {
        hitBody = hit.transform.GetComponent<PsoftBody>();
        if (hitBody) {
          isSquishTapped = true;
          isToGive = true;
          if (!gameController.isPainting) {
            soundPlayer.PlaySound(soundPlayer.sounds["SquishTap"]);
          }
        } else {
          isSquishTapped = false;
        }
      } else {
        isSquishTapped = false;
      }
    }
    x50text.gameObject.SetActive(isSquishTapped);
    if (Input.GetMouseButtonUp(0)) {
      TapLost();
    }
  }

  /// <summary>
  /// isActivity is cleared each step and set again only when a touch hits a body.
  /// </summary>
  private void FixedUpdate() {
    isActivity = false;
    iters++;
    originalIters++;
    if (gameController && myBody && originalIters % 2 == 0 && gameController.isFreeGame) {
      myBody.LerpTowardsOriginal(Time.fixedDeltaTime * 0.4f);
    }
    if (gameController.isFreeGame) {
      custForceMult = 1.15f;
      if (isInverse) {
        impactForce = 0.4f;
      } else {
        impactForce = 0.5f;
      }
    } else {
      custForceMult = 0.35f;
      if (isInverse) {
        impactForce = 0.3f;
      } else {
        impactForce = 0.5f;
      }
    }
    if (Input.touchCount > 0 && gameController.isGame && !Tutorial.Instance.bgFader.activeInHierarchy && !gameController.isPainting) {
      if (Input.touchCount > 0) {
        ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
        if (Physics.Raycast(ray, out hit)) {
          hitBody = hit.transform.GetComponent<PsoftBody>();
          if (hitBody) {
            isActivity = true;
            hitBody.dynamicMeshCollision = false;
            // Only the first touch alternates collision by step parity. Since iters is set to -5
            // while nothing is touched, the first touched step has iters -4, which is even, and
            // the move sound first plays on the fifth touched step, at iters 0.
            if (iters % 2 == 0) {
              hitBody.dynamicMeshCollision = true;
            }
            hitBody.DeformAtPoint(hit.point, hit.normal, 35f * impactForce, 0.7f * impactScale, isInverse, custForceMult);
            if (iters % 58 == 0) {
              SoundPlayer.Instance.PlaySound(SoundPlayer.Instance.sounds["SquishMove"]);
            }
            if (tutorial.isTutorial) {
              taps++;
            }
            isToGive = true;
            isSquishTapped = true;
            if (gameController.isFreeGame) {
              xTaps++;
              ShowX50();
            }
            // taps counts only in the main tutorial, so squishing before it (in the pre-tutorial) does
            // not use up the advances; each happens once per script lifetime.
            if (taps == 20) {
              tutorial.NextScreen(false);
            }
            if (taps == 35) {
              tutorial.NextScreen(false);
            }
          }
        } else {
          // A first touch that hits nothing ends the tap as a mouse release does, paying coins in
          // free game.
          TapLost();
        }
      }
      // Extra touches only deform, with mesh collision off for the call; they do not change taps,
      // xTaps or the tapped flag.
      if (Input.touchCount > 1) {
        ray = Camera.main.ScreenPointToRay(Input.GetTouch(1).position);
        if (Physics.Raycast(ray, out hit)) {
          hitBody = hit.transform.GetComponent<PsoftBody>();
          if (hitBody) {
            hitBody.dynamicMeshCollision = false;
            hitBody.DeformAtPoint(hit.point, hit.normal, 35f * impactForce, 0.7f * impactScale, isInverse, custForceMult);
            hitBody.dynamicMeshCollision = true;
          }
        }
      }
      if (Input.touchCount > 2) {
        ray = Camera.main.ScreenPointToRay(Input.GetTouch(2).position);
        if (Physics.Raycast(ray, out hit)) {
          hitBody = hit.transform.GetComponent<PsoftBody>();
          if (hitBody) {
            hitBody.dynamicMeshCollision = false;
            hitBody.DeformAtPoint(hit.point, hit.normal, 35f * impactForce, 0.7f * impactScale, isInverse, custForceMult);
            hitBody.dynamicMeshCollision = true;
          }
        }
      }
    } else {
      iters = -5;
    }
    // && binds tighter than ||, so this is true on every other step in free game, or while a
    // tapped squish is being touched outside painting, and in both cases only if myBody is set.
    canRenormal = (gameController.isFreeGame && originalIters % 2 == 0 || gameController.isGame && !gameController.isPainting && isSquishTapped) && myBody != null;
    if (canRenormal) {
      myBody.RecalculateNormals();
    }
  }
}
