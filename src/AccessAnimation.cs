/*
 * Drives a looping ball animation on a Rigidbody. A constant custom acceleration is applied on
 * every physics step. Once StartAnimation sets the running flag, a countdown in FixedUpdate fires
 * PlayAnimation, which launches the ball from its base, spins it and shrinks it, then schedules
 * ReboundBall one second later to send it back up. PlayAnimation resets the countdown to
 * INTERVAL_TIME, so launches repeat every five seconds until EndAnimation clears the flag.
 */
using UnityEngine;

public class AccessAnimation : MonoBehaviour
{
    private const float INTERVAL_TIME = 5f;

    public Vector3 localGravity;

    [SerializeField]
    private Rigidbody ball;

    [SerializeField]
    private GameObject ballBese;

    private bool startFlg;

    [SerializeField]
    private GameObject racketRotObj;

    [SerializeField]
    private Vector3 pos;

    private Vector3 velocity = Vector3.zero;
    private float intervalTime = INTERVAL_TIME;

    private float randX;

    void Start()
    {
        velocity = Vector3.zero;
        ball.transform.localPosition = ballBese.transform.localPosition;
    }

    void FixedUpdate()
    {
        // Applied on every physics step whether or not the loop is running; Acceleration mode
        // ignores the ball's mass.
        ball.AddForce(localGravity, ForceMode.Acceleration);
        if (startFlg)
        {
            if (intervalTime > 0f)
            {
                // Inside FixedUpdate, Time.deltaTime returns the fixed step, so this counts down
                // in physics time.
                intervalTime -= Time.deltaTime;
            }
            else
            {
                PlayAnimation();
            }
        }
    }

    public void Init()
    {
        // Init does nothing while the loop runs, so it cannot snap a ball that is in flight back
        // to its base.
        if (startFlg)
        {
            return;
        }
        intervalTime = INTERVAL_TIME;
        ball.transform.localPosition = ballBese.transform.localPosition;
        ball.velocity = Vector3.zero;
        ball.angularVelocity = Vector3.zero;
    }

    public void StartAnimation()
    {
        if (startFlg)
        {
            return;
        }
        // A short first wait, so the first launch comes about 0.1 s after starting instead of
        // after the full five seconds.
        intervalTime = 0.1f;
        startFlg = true;
    }

    private void PlayAnimation()
    {
        intervalTime = INTERVAL_TIME;
        ball.transform.localPosition = ballBese.transform.localPosition;
        ball.velocity = Vector3.zero;
        ball.angularVelocity = Vector3.zero;
        ball.AddForce(new Vector3(Random.Range(-290f, -270f),
            Random.Range(990f, 1010f), 0f), ForceMode.VelocityChange);
        // Kept in a field because ReboundBall reuses it: a spin of 200 about z here gives a
        // rebound x velocity of -200.
        randX = Random.Range(-500f, 500f);
        ball.angularVelocity = new Vector3(0f, 0f, randX);

        ball.transform.SetLocalScale(4f, 4f, 1f);
        iTween.ScaleTo(ball.gameObject, iTween.Hash(
            "x", 1f,
            "y", 1f,
            "time", 1f,
            "easetype", iTween.EaseType.linear));

        // Fires when the one second shrink tween ends; OnDisable cancels it if the object is
        // disabled first.
        Invoke(nameof(ReboundBall), 1f);
    }

    private void ReboundBall()
    {
        // Cleared first so the rebound speed equals the new velocity change instead of adding to
        // the fall.
        ball.velocity = Vector3.zero;
        float rangeRebound = Random.Range(100f, 600f);

        ball.AddForce(new Vector3(randX * -1f, rangeRebound, 0f), ForceMode.VelocityChange);

        iTween.ScaleTo(ball.gameObject, iTween.Hash(
            "x", 3f,
            "y", 3f,
            "time", 2f,
            "easetype", iTween.EaseType.linear));
    }

    public void EndAnimation()
    {
        // Only stops further launches; the ball, a running tween and a pending ReboundBall are
        // left as they are.
        startFlg = false;
    }

    private void OnDisable()
    {
        CancelInvoke();
    }
}
