/*
 * Drives a short-lived builder figure that either walks in from a side or stands in the middle,
 * then walks off and destroys itself. Assigning BuilderType runs the setup, which places the
 * figure and picks its exit point and facing. Update counts time and switches to the exit walk
 * after 70% of buildTime. While walking it calls HandleMovement, which makes side builders pace
 * before they exit.
 */
using UnityEngine;

public class BuilderNPC : NPC {
    public float t;
    private bool returning;
    private Vector3 endPos;
    private bool endFacingRight;
    private float buildTime = 3;
    private float limitX;
    private float turnFrequency = 0.5f;

    private BuilderType _builderType;

    // Start is called before the first frame update
    void Start() {
        // Builders dont spawn in this manager and are controlled by world animatr
        // Immediately return in start to not initialise world
        if (!root) return;
    }

    public BuilderType BuilderType { get {
            return _builderType;
        } set {
            _builderType = value;
            // Setup reads root, front and the walls, so those must be ready before the type is
            // assigned.
            InitialSetUp();
        }
    }

    private void InitialSetUp() {
        root.localPosition = new Vector3(0, this.yOffset, 0);
        // the walking boundaries we will end remove ourselves at
        float l = facingRight ? root.position.x - (front.position.x - root.position.x) : front.position.x;
        float r = facingRight ? front.position.x : root.position.x + (root.position.x - front.position.x);
        walkSpeed = 1500;
        switch (BuilderType) {
            case BuilderType.builderLeft:
                Turn(faceRight: true);
                limitX = l;
                // Shifts left by r - leftWall.x so the right extent sits on the left wall. That
                // spot is also the exit point.
                transform.position = transform.position - new Vector3(r - this.leftWall.x, 0, 0);
                endPos = transform.position;
                state = AnimState.Walk;
                endFacingRight = false;
                // walk in
                break;
            case BuilderType.builderRight:
                Turn(faceRight: false);
                limitX = r;
                // Mirror of the left case: the left extent lands on the right wall.
                transform.position = transform.position + new Vector3(this.rightWall.x - l, 0, 0);
                endPos = transform.position;
                state = AnimState.Walk;
                endFacingRight = true;
                break;
            default: // Middle collection area
                // Range over ints excludes 2, so each side is picked half the time. The middle
                // builder waits idle and only chooses where it exits.
                bool startLeft = Random.Range(0, 2) == 0;
                endFacingRight = !startLeft;
                endPos = startLeft ? transform.position - new Vector3(r - this.leftWall.x, 0, 0) : transform.position + new Vector3(this.rightWall.x - l, 0, 0);
                state = AnimState.Idle;
                break;
        }
    }

    // Update is called once per frame
    protected override  void Update() {
        if (skeletonAnimation == null) { return; }
        t += Time.deltaTime;
        // With buildTime 3, the exit starts once t passes 2.1.
        bool lastBitOfRun = t > buildTime * 0.7f;
        if (lastBitOfRun) {
            returning = true;
            state = AnimState.Walk;
            facingRight = endFacingRight;
            if(facingRight) {
                // Destroys itself once it has walked past the exit point in its exit direction.
                if(transform.position.x > endPos.x) {
                    // walked to end
                    Destroy(gameObject);
                }
            } else {
                if(transform.position.x < endPos.x) {
                    // walked to end
                    Destroy(gameObject);
                }
            }
        } else if(BuilderType == BuilderType.builderMiddle) {
            // Alternates every turnFrequency seconds. t = 0.7 gives step 1 and faces right; t =
            // 1.2 gives step 2 and faces left.
            if((int)(t / turnFrequency) % 2 == 1) {
                facingRight = true;
            } else {
                facingRight = false;
            }
        }
        skeletonAnimation.skeleton.SetSkin(selectedSkin);
        // Flip with animation
        if (skeletonAnimation.skeleton.FlipX != facingRight) {
            Turn(faceRight: facingRight);
        }
        // play new anim
        if (previousViewState != state) {
            // The animation restarts only when the state changes, not every frame.
            PlayNewStableAnimation();
        }
        previousViewState = state;

        // The middle builder starts Idle, so it moves only after the exit sets Walk.
        if (state == AnimState.Walk) {
            HandleMovement();
        }
    }

    protected override void HandleMovement() {
        // Before the exit, side builders turn around at limitX and at their wall. The right
        // builder paces between limitX and the right wall, and the left one between the left wall
        // and limitX.
        if(!returning) {
            switch (_builderType) {
                case BuilderType.builderRight:
                    if ((!facingRight && front.position.x <= limitX) || (facingRight && front.position.x >= this.rightWall.x))
                        facingRight = !facingRight;
                    break;
                case BuilderType.builderLeft:
                    if ((!facingRight && front.position.x <= this.leftWall.x) || (facingRight && front.position.x >= limitX))
                        facingRight = !facingRight;
                    break;
            }
        }
        
        bool lastBitOfRun = t > buildTime * 0.7f;
        // Middle dude stops early so he appears to use the unlock station
        if (BuilderType != BuilderType.builderMiddle || lastBitOfRun) {
            float signedDirection = facingRight ? 1 : -1;
            Vector3 pos = transform.position;
            // walkSpeed is 1500 units per second, scaled by frame time.
            pos.x += signedDirection * Time.deltaTime * walkSpeed;
            transform.position = pos;
        } else {
            state = AnimState.Idle;
        }
    }
}
