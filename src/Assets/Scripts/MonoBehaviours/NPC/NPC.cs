/*
 * Walks a penguin along x between its room's LeftWall and RightWall, and keeps its Spine
 * skeleton's skin, facing and looping animation in step with the public fields each frame. Update
 * ends a back flip after backFlipTime seconds and applies selectedSkin. It turns the skeleton when
 * FlipX differs from facingRight, replays the animation named after state when state has changed,
 * and moves only in Walk. A tapped speech bubble hides itself, then runs the action set last.
 */
using System;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A penguin walking between its room's walls, with a speech bubble that pays when tapped
/// </summary>
public class NPC : MonoBehaviour
{
    public enum AnimState
    {
        Idle,
        Walk,
        BackFlip
    }

    public Transform root;
    public Transform front;
    public float yOffset;
    public bool facingRight = true;
    public float walkSpeed = 150;
    public AnimState state = AnimState.Walk;
    /// <summary>
    /// Because this differs from state's initial Walk, the first Update plays the walk animation.
    /// </summary>
    protected AnimState previousViewState = AnimState.Idle;

    public SkeletonAnimation skeletonAnimation;
    public string selectedSkin;

    /// <summary>
    /// Set this before the penguin walks, since leftWall and rightWall read it.
    /// </summary>
    [NonSerialized]
    public Room room;

    [SerializeField] private Button speechBubble;
    [SerializeField] private GameObject spinner;

    private float backFlipTime = 1f;
    private float backFlipTimer;

    protected Vector3 leftWall { get { return room.LeftWall.position; } }
    protected Vector3 rightWall { get { return room.RightWall.position; } }

    public bool SpeechBubbleActive { get { return speechBubble.gameObject.activeSelf; } }

    protected virtual void Awake()
    {
        speechBubble.gameObject.SetActive(false);
        spinner.SetActive(false);
    }

    public void ActivateSpeechBubble()
    {
        speechBubble.gameObject.SetActive(true);
    }

    public void SetSpeechBubbleAction(Action action)
    {
        // Clearing the listeners first means a tap runs only the newest action, once.
        speechBubble.onClick.RemoveAllListeners();
        speechBubble.onClick.AddListener(() =>
        {
            speechBubble.gameObject.SetActive(false);
            action();
        });
    }

    // the manager's spinner, shown on the boss of a room that runs by itself
    public void ActivateSpinner()
    {
        spinner.SetActive(true);
    }

    public void CheckForBackFlip()
    {
        // A flip that is already running is not restarted, so repeated calls do not lengthen it.
        if (state != AnimState.BackFlip)
        {
            state = AnimState.BackFlip;
            backFlipTimer = 0;
        }
    }

    // turns the skeleton: FlipX set shows it facing right
    public void Turn(bool faceRight)
    {
        skeletonAnimation.skeleton.FlipX = faceRight;
        Vector3 frontPos = front.localPosition;
        // The front point keeps its distance but moves to the facing side, so an x of -20 becomes
        // 20 when facing right.
        frontPos.x = Mathf.Abs(frontPos.x) * (faceRight ? 1 : -1);
        front.localPosition = frontPos;
    }

    public void PlayNewStableAnimation()
    {
        // This plays on track 0, looping, and relies on the skeleton having animations named Idle,
        // Walk and BackFlip.
        skeletonAnimation.AnimationState.SetAnimation(0, state.ToString(), true);
    }

    protected virtual void Update()
    {
        if (state == AnimState.BackFlip)
        {
            // This uses scaled time, so a zero timeScale holds the flip.
            backFlipTimer += Time.deltaTime;
            if (backFlipTimer >= backFlipTime)
                state = AnimState.Walk;
        }

        skeletonAnimation.skeleton.SetSkin(selectedSkin);
        if (skeletonAnimation.skeleton.FlipX != facingRight)
        {
            Turn(faceRight: facingRight);
        }
        // This runs after the flip timer, so a flip that ends here switches to the walk animation
        // in the same frame.
        if (previousViewState != state)
        {
            PlayNewStableAnimation();
        }
        previousViewState = state;

        if (state == AnimState.Walk)
        {
            HandleMovement();
        }
    }

    protected virtual void HandleMovement()
    {
        // The penguin turns only once its front point reaches or passes the wall it faces, and
        // this frame's step already goes the new way.
        if (facingRight && front.position.x >= rightWall.x)
            facingRight = false;
        else if (!facingRight && front.position.x <= leftWall.x)
            facingRight = true;

        Vector3 pos = transform.position;
        // walkSpeed is in units per second: at 150 with a deltaTime of 0.02, the penguin moves 3
        // units.
        pos.x += (facingRight ? 1 : -1) * Time.deltaTime * walkSpeed;
        transform.position = pos;
    }
}
