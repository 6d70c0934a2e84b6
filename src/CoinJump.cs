/*
 * Throws a coin from where it spawns and, after a delay or a press, flies it to a collection point
 * and pays out. On start the coin gets a small random push, and the first time it touches the
 * floor trigger it gets one more bounce. Until three seconds pass or the coin is pressed, Update
 * re-records the start point, start time and distance every frame. The flight therefore begins
 * from wherever physics left the coin. It then moves in a straight line to the end object named on
 * the parent's CoinTweener, fading as it goes. On arrival it adds `amount` money and destroys
 * itself.
 */
using UnityEngine;

public class CoinJump : MonoBehaviour
{
    private CoinTweener ct;
    private float timer;
    public float speed = 10f;
    private Vector3 startPos;
    private float startTime;
    private float journeyLength;
    private UI2DSprite sprite;

    public Rigidbody rb;
    public Collider col;

    private bool isClicked, isBounced;

    public float x = 1f;
    private float bounceDirection;

    public int amount = 1;

    private Vector3 coinEnd;
    private float distCovered;
    private float fracJourney;

    private void ForceCoin()
    {
        // The sign of bounceDirection is kept so the floor bounce in OnTriggerEnter pushes the
        // coin the same horizontal way as this first push.
        bounceDirection = Random.Range(-0.5f, 0.5f);

        rb.AddForce(bounceDirection, Random.Range(0f, 0.5f), 0f);
    }

	private void Start ()
    {
        StartCoin();
	}

    private void StartCoin()
    {
        ct = transform.parent.GetComponent<CoinTweener>();

        startPos = Vector3.zero;
        // This turns off collisions between the two layers for every object in the scene, not only
        // for this coin.
        Physics.IgnoreLayerCollision(4, 5);

        ForceCoin();

        // The coin waits three seconds before it starts flying, unless it is pressed first.
        timer = 3f;
        sprite = GetComponent<UI2DSprite>();
        isClicked = false;
        isBounced = false;
    }

    public void ResetCoin()
    {
        gameObject.SetActive(true);
        StartCoin();
        sprite.alpha = 1f;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Floor") && !isBounced)
        {
            // Zero counts as negative here, so a coin with bounceDirection 0 bounces to the left.
            float xDirection = bounceDirection > 0f ? 1f : -1f;

            rb.AddForce(xDirection * Random.Range(0f, 0.25f), 
                Random.Range(0.25f, 0.65f), 0f);

            isBounced = true;

            SoundPlayer.Instance.PlaySound(SoundPlayer.Instance.sounds["DropCoin"]);
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Once coins touch, each pair stops colliding, so piled coins fall through one another.
        if (collision.gameObject.tag == "Coin")
            Physics.IgnoreCollision(collision.collider, col);
    }

    private void OnPress(bool isPressed)
    {
        if (isPressed)
            isClicked = true;
    }

    private void OnDisable()
    {
        // Disabling the coin destroys it at the end of the frame.
        if (gameObject)
            Destroy(gameObject);
    }

    private void Update()
    {
        // Worked example: with journeyLength 5 and speed 10, fracJourney reaches 1 after 0.5
        // seconds of flight.
        distCovered = (Time.time - startTime) * speed;
        fracJourney = distCovered / journeyLength;

        timer -= Time.deltaTime;
        coinEnd = ct.endPos.transform.position;

        // Below the floor marker, physics is switched off so the coin stops falling.
        if (transform.position.y < ct.floor.transform.position.y)
            rb.isKinematic = true;

        if (timer <= 0f || isClicked)
        {
            // Lerp clamps fracJourney to 1, so the coin lands exactly on coinEnd and the equality
            // check below succeeds.
            transform.position = Vector3.Lerp(startPos, coinEnd, fracJourney);
            // Alpha is 0.9 minus fracJourney, so the coin is 0.4 at halfway and fully transparent
            // from 0.9 onward.
            sprite.alpha = -0.1f + (1f - fracJourney);

            if (transform.position == coinEnd)
            {
                ShopManager.Instance.AddMoney(amount);
                Destroy(gameObject);
            }
        }
        else
        {
            startPos = transform.position;
            startTime = Time.time;
            journeyLength = Vector3.Distance(startPos, coinEnd);
        }
    }
}
