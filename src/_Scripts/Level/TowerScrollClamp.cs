/*
 * Drives the main camera's vertical scroll over the tower. An intro coroutine glides from the top
 * down to the bottom soft cap. Once the tutorial is finished, Update reads the first touch, moves
 * the camera by it and hands the release momentum to SlowDown. Speeds are fractions of screen
 * height per frame and are turned into world distance each frame. Soft caps make dragging past
 * them resist and trigger an eased bounce back, and MovementClamp enforces the hard caps every
 * frame. The untouchedSlowDown flag ties these together: clearing it makes Update stop all running
 * coroutines and lets MovementClamp start a fresh SlowDown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using IcyUtils;

public class TowerScrollClamp : MonoBehaviour
{
    [SerializeField]
    Transform topHardCap;
    [SerializeField]
    Transform topSoftCap;
    [SerializeField]
    Transform botHardCap;
    [SerializeField]
    Transform botSoftCap;

    [SerializeField]
    AnimationCurve tutorialScrollCurve;

    [SerializeField]
    private float bounceBackTime = 2f;
    [SerializeField]
    private float bounceBackPower = 0.3f;
    [SerializeField]
    private float softPower = 0.5f;
    [SerializeField]
    private float slowDownMax = 2.0f;
    [SerializeField]
    private float speedCap = 0.6f;
    [SerializeField]
    private float bottomClamp = 0.2f;
    [SerializeField]
    private float topClamp = 0.9f;

    /// <summary>
    /// Signed fraction of screen height to move per frame; a positive value moves the camera up.
    /// While touching it is the negated finger delta, so the view follows the drag.
    /// </summary>
    [SerializeField]
    private float currentSpeed;
    private bool touched;
    private float LastMouseY;
    /// <summary>
    /// Sum of the speed's magnitude over touched frames. MoveByTouch ignores all motion until it
    /// reaches 0.05, and since nothing here lowers it, the gate stays open afterwards.
    /// </summary>
    private float accumulatedMovement;
    /// <summary>
    /// Last three raw finger deltas, not negated; GetAverageSpeeds drains them when momentum
    /// starts.
    /// </summary>
    Queue<float> movementSpeeds = new Queue<float>();

    float botSoft { get { return botSoftCap.position.y; } }
    float botHard { get { return botHardCap.position.y; } }
    float topSoft { get { return topSoftCap.position.y; } }
    float topHard { get { return topHardCap.position.y; } }
    float cameraTop { get { return Camera.main.ScreenToWorldPoint(new Vector3(Camera.main.scaledPixelWidth, Camera.main.scaledPixelHeight * topClamp,0f)).y; } }
    /// <summary>
    /// World y of the usable bottom edge: bottomClamp of the screen height plus 1.25 times the
    /// banner height, in pixels, so the view edge sits above the banner.
    /// </summary>
    float cameraBottom { get { return Camera.main.ScreenToWorldPoint(new Vector3(0.0f, Camera.main.scaledPixelHeight * bottomClamp + PluginInterface.AdmobInstance.BannerHeight * 1.25f, 0.0f)).y; } }
    float cameraHeightWorldSpace { get { return cameraTop - cameraBottom; } }
    float mouseY { get { return Input.mousePosition.y; } }
    /// <summary>
    /// Starts true so the first Update does not stop the intro scroll. It is true while a SlowDown
    /// or bounce owns the camera, and false while touching or once those finish.
    /// </summary>
    bool untouchedSlowDown = true;

    void Start()
    {
        StartCoroutine(ScrollFromTopToBottom());
    }

    /// <summary>
    /// Normalizes t into the range start to end, clamped to 0 to 1, then applies the quintic 6t^5 -
    /// 15t^4 + 10t^3; for example, halfway gives 0.5.
    /// </summary>
    float SmoothStep(float start, float end, float t)
    {
        t = Mathf.Clamp((t - start) / (end - start), 0, 1);
        return t * t * t * (t * (6 * t - 15) + 10);
    }

    /// <summary>
    /// Drains the queue. A positive entry is kept when it exceeds the running value, a negative one
    /// when it is below it, and zeros are skipped. For example, -0.01, -0.04, -0.02 yields -0.04,
    /// and an empty queue yields 0.
    /// </summary>
    float GetAverageSpeeds()
    {
        float max = 0;
        while (movementSpeeds.Count > 0)
        {
            float current = movementSpeeds.Dequeue();
            float sign = Utilities.SignZero(current);
            if (sign == 1.0f)
            {
                if(current > max)
                {
                    max = current;
                }
            }
            else if(sign == -1.0f)
            {
                if (current < max)
                {
                    max = current;
                }
            }
        }

        return max;
    }

    /// <summary>
    /// Eases the camera back over bounceBackTime by the gap between the view edge and the soft cap,
    /// measured at the start, so the edge ends on the cap. It clears untouchedSlowDown at the end
    /// so the next Update restarts the cycle.
    /// </summary>
    IEnumerator ElasticSoftCap(bool bot)
    {
        Vector3 pos = Camera.main.transform.position;
        currentSpeed = 0;
        float t = 0;
        if (bot)
        {
            float maxDif = botSoft - cameraBottom;
            while (t < bounceBackTime)
            {
                float posChange = Utilities.SmootherStep(0, maxDif, t, 2);
                Camera.main.transform.position = pos + new Vector3(0, posChange, 0);
                t += Time.deltaTime;
                t = Mathf.Clamp(t, 0, bounceBackTime);
                yield return null;
            }
        }
        else
        {
            float maxDif = cameraTop - topSoft;
            while (t < bounceBackTime)
            {
                float posChange = Utilities.SmootherStep(0, maxDif, t, 2);
                Camera.main.transform.position = pos - new Vector3(0, posChange, 0);
                t += Time.deltaTime;
                t = Mathf.Clamp(t, 0, bounceBackTime);
                yield return null;
            }
        }

        untouchedSlowDown = false;
    }
    
    IEnumerator SlowDown()
    {
        // The queue holds raw finger deltas, so the sign is flipped back into camera direction
        // here, the same way CheckTouch does while touching.
        float speedSign = -Mathf.Sign(currentSpeed);
        float startMovement = Camera.main.ScreenToWorldPoint(
            new Vector3(0, Camera.main.scaledPixelHeight * Mathf.Abs(currentSpeed), 0)).y
            - Camera.main.ScreenToWorldPoint(
            new Vector3(0, 0, 0)).y;
        startMovement *= speedSign;
        // Duration grows with the square root of the fling in world units. A 4-unit fling gives
        // 0.4 s, raised to the 0.5 minimum, and 25 units gives 1 s; slowDownMax caps it.
        float slowingTime = Mathf.Clamp(Mathf.Sqrt(Mathf.Abs(startMovement))/5.0f, 0.5f, slowDownMax);

        // From here the speed is back in screen fractions, capped at speedCap, and each frame
        // scales it by the eased factor below.
        startMovement = Mathf.Clamp(Mathf.Abs(currentSpeed),0.0f,speedCap) * speedSign;
        float slowDown = 0;
        while (slowDown < slowingTime)
        {
            // Coasting into a soft cap hands over to the bounce-back and ends this slowdown.
            if (cameraBottom < botSoft)
            {
                StartCoroutine("ElasticSoftCap", true);              
                currentSpeed = 0;
                yield break;
            }
            if (cameraTop > topSoft)
            {
                StartCoroutine("ElasticSoftCap", false);
                currentSpeed = 0;
                yield break;
            }
            float t = Mathf.Clamp01(slowDown / slowingTime);
            float smooth = Utilities.PowerClampMinus1(t,0.4f);
            currentSpeed = startMovement * smooth;
            slowDown += Time.deltaTime;
            yield return null;
        }
        currentSpeed = 0;
        untouchedSlowDown = false;
    }

    void Update()
    {
        // No scrolling happens during the tutorial, though the intro coroutine keeps running.
        if(PlayerData.Instance.TutorialPhase < TutorialPhase.Finished || TutorialManager.IsTutorialOn == true)
        {
            return;
        }

        if (CheckTouch())
        {
            untouchedSlowDown = false;
            accumulatedMovement += Mathf.Abs(currentSpeed);
        }

        
        if (untouchedSlowDown == false)
        {
            // Stops the intro scroll, any slowdown and any bounce as soon as the flag is cleared.
            StopAllCoroutines();
        }
        
        MoveByTouch();
        MovementClamp();
    }

    /// <summary>
    /// Reads only the first touch, and a pop-up on screen counts as a release. Returns whether a
    /// finger is down.
    /// </summary>
    bool CheckTouch()
    {
        float dif = 0;
        if (PopUps.PopUpManager.Instance.IsPopUpPresent)
        {
            touched = false;
            if(untouchedSlowDown == false)
            {
                currentSpeed = GetAverageSpeeds();
                untouchedSlowDown = true;
                StartCoroutine(SlowDown());
            }
            return false;
        }

        if (Input.touchCount > 0)
        {
            Touch touch = Input.touches[0];
            // Delta as a fraction of the display height; for example, 54 px on a 1080 px display
            // gives 0.05.
            dif = touch.deltaPosition.y / Display.main.renderingHeight;
            currentSpeed = -dif;
            touched = true;
           

            movementSpeeds.Enqueue(dif);
            if(movementSpeeds.Count > 3)
            {
                movementSpeeds.Dequeue();
            }
        }
        else
        {
            touched = false;
            if(untouchedSlowDown == false)
            {               
                currentSpeed = GetAverageSpeeds();
                movementSpeeds.Clear();
                untouchedSlowDown = true;
                StartCoroutine(SlowDown());
            }
        }

        return touched;
    }

    void MoveByTouch()
    {
        Vector3 pos = Camera.main.transform.position;
        // World distance for the speed is the world gap between screen heights 0 and
        // scaledPixelHeight times the speed's magnitude. For example, 0.1 on a screen spanning 20
        // world units moves 2 units.
        float movement = (Camera.main.ScreenToWorldPoint(
            new Vector3(0, Camera.main.scaledPixelHeight * Mathf.Abs(currentSpeed), 0)).y
            - Camera.main.ScreenToWorldPoint(
            new Vector3(0, 0, 0)).y);
        movement = movement * Mathf.Sign(currentSpeed);

        if (accumulatedMovement < 0.05f)
        {
            return;
        }

        if (movement == 0)
        {
            return;
        }

        float multiplier = 1;
        // Dragging further past a soft cap is scaled by a factor built from how far the view edge
        // has gone toward the hard cap, as a share from 0 to 1. For example, halfway passes 0.5
        // along with softPower.
        if (cameraBottom < botSoft && Mathf.Sign(movement) == -1 && touched == true)
        {
            float dif = botSoft - cameraBottom;
            float difTotal = botSoft - botHard;
            multiplier = Utilities.PowerClampMinus1(dif / difTotal, softPower);
        }
        else if (cameraTop > topSoft && Mathf.Sign(movement) == 1 && touched == true)
        {
            float dif = cameraTop - topSoft;
            float difTotal = topHard - topSoft;
            multiplier = Utilities.PowerClampMinus1(dif / difTotal, softPower);
        }

        movement *= multiplier;

        pos.y += movement;
        Camera.main.transform.position = pos;
    }

    void MovementClamp()
    {
        Vector3 pos = Camera.main.transform.position;

        // Snaps the view edge back onto a hard cap; the bottom check wins if both overflow.
        if (cameraBottom < botHard)
        {
            pos.y += botHard - cameraBottom;
            Camera.main.transform.position = pos;
        }
        else if (cameraTop > topHard)
        {
            pos.y -= cameraTop - topHard;
            Camera.main.transform.position = pos;
        }

        // While a finger stays down this runs every frame and starts a SlowDown that the next
        // Update stops again. The one started on the last touched frame keeps running after
        // release.
        if(untouchedSlowDown == false)
        {
            currentSpeed = GetAverageSpeeds();
            untouchedSlowDown = true;
            StartCoroutine("SlowDown");
        }
    }

    /// <summary>
    /// Places the view top on the top hard cap, then eases the view bottom down to the bottom soft
    /// cap over 3 seconds. The loop keeps holding the end position until Update stops all
    /// coroutines.
    /// </summary>
    IEnumerator ScrollFromTopToBottom()
    {
        Vector3 pos = Camera.main.transform.position;
        float timeTaken = 3.0f;
        float t = 0.0f;

        float startY = pos.y + topHard - cameraTop;
        float endY = pos.y - (cameraBottom - botSoft);

        while (true)
        {
            pos.y = Mathf.Lerp(startY, endY, Utilities.SmootherStep(t));
            Camera.main.transform.position = pos;
            t = Mathf.Clamp01(t + Time.deltaTime / timeTaken);
            yield return null;
        }
    }
}
