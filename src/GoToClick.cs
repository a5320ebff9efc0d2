/*
 * Drives a character on a tracked marker. The marker found and lost callbacks switch animations
 * and looping audio. While the marker is visible, a single finished touch outside the GUI casts a
 * ray from the main camera. On a hit it spawns a snowflake effect, switches to running, and moves
 * the character each frame toward the hit point until it is within 0.3 units, then returns to
 * idle. The raycast result stays in a field and serves as the destination until the next tap
 * replaces it.
 */
using System;
using System.Reflection;
using UnityEngine;

[System.SerializableAttribute()]
public class GoToClick : BaseGameObjectScript {

    /// <summary>
    /// While false, every DLog call here prints nothing.
    /// </summary>
    private bool DLOG_ON = false;

    public bool move = false;
    public bool wall = false;
    /// <summary>
    /// Holds the last raycast result between frames. Update reads its point each frame as the
    /// destination.
    /// </summary>
    public RaycastHit hit;
    public AudioClip idleSound;
    public AudioClip runSound;
    /// <summary>
    /// This value is passed straight to MoveTowards as the maximum step per frame and is not scaled
    /// by deltaTime, so it means 15 units per frame.
    /// </summary>
    public int speed = 15;

    public bool markerFound = false;

    private AudioSource audioSource;

    public Transform snowFlakesPrefab;

    private bool SCRIPT_DID_START = false;
    
    private bool audioSourceNameContains(string aName) {
        bool nameFound = false;

        // Returns false when no clip is assigned. Otherwise it does a case-sensitive substring
        // test on the clip's name.
        if (audioSource.clip != null) {
            nameFound = ((UnityEngine.Object)audioSource.clip).name.Contains(aName);
        }
        
        return nameFound;
    }
    
    public virtual void onMarkerFound() {
        DLog.l("onMarkerFound", MethodBase.GetCurrentMethod(), DLOG_ON);
        
        this.markerFound = true;
        
        // If the run clip is still assigned, the marker came back mid-run, so the run animation
        // resumes; otherwise the character idles.
        if (this.SCRIPT_DID_START && audioSourceNameContains("Run")) {
            this.transform.animation.Play("run");
        } else {
            this.transform.animation.Play("idle");
        }
        
        // Restarts the clip from the beginning instead of where it stopped. Before Start there is
        // no audio source yet; Start plays it then.
        if (this.SCRIPT_DID_START) {
            this.audioSource.time = 0;
            this.audioSource.Play();
        }
    }
    
    public virtual void onMarkerLost() {
        DLog.l("onMarkerLost", MethodBase.GetCurrentMethod(), DLOG_ON);
        
        this.markerFound = false;
        
        // Stopping all animations here freezes the character. Update ignores input and movement
        // while markerFound is false, so the move resumes when the marker returns.
        this.transform.animation.Stop();    
        
        if (this.SCRIPT_DID_START) {
            this.audioSource.Stop();
            
            if (!this.transform.animation.IsPlaying("run")) {
                DLog.l("!transform.animation.IsPlaying(run)", MethodBase.GetCurrentMethod(), DLOG_ON);
            }
        }
    }

    /// <summary>
    /// The marker callbacks may fire before this, which is why they check SCRIPT_DID_START.
    /// </summary>
    public virtual void Start() {
        // Nothing creates the AudioSource before this point, so the marker callbacks guard their
        // audio calls.
        this.audioSource = (AudioSource) this.gameObject.AddComponent("AudioSource");

        DLog.l("GoToClick START -> " + this.audioSource, MethodBase.GetCurrentMethod(), DLOG_ON);
        this.transform.animation.Play("idle");
        this.audioSource.clip = this.idleSound;
        this.audioSource.loop = true;
        
        // If the marker was found before Start, audio begins now; otherwise onMarkerFound starts
        // it later.
        if (this.markerFound) {
            this.audioSource.Play();
        }
        
        this.SCRIPT_DID_START = true;
    }

    public virtual void Update() {
        Vector3 target = new Vector3();
        if (this.markerFound) {
            // Only exactly one touch counts, and only in the frame it ends, so the release of a
            // drag also counts as a tap.
            if (Input.touchCount == 1) {
                if (Input.GetTouch(0).phase == TouchPhase.Ended) {
                    Touch touch = Input.GetTouch(0);

                    if (!GUIManager.isInsideRect(touch.position)) { // if the touch is not on the GUI
                        
                        // The cast starts at the camera position, goes along the ray's direction,
                        // reaches up to 10000 units and writes into the field. A new tap during a
                        // move therefore redirects the character.
                        Ray ray = Camera.main.ScreenPointToRay(touch.position);
                        // if a collider its hitted, this action gets the GameObject
                        if (Physics.Raycast(Camera.main.transform.position, ray.direction, out this.hit, 10000)) {
                            // select the new target if the ray diretion hit a collider
                            DLog.l("Start moving " + (this.hit.transform.name) + " - " + this.hit.distance + " - " + this.hit.collider, MethodBase.GetCurrentMethod(), DLOG_ON);
                            DLog.l("Start moving " + this.hit.point, MethodBase.GetCurrentMethod(), DLOG_ON);

                            // Instantiate a snowflake like on Christmas time
                            Quaternion rot = this.snowFlakesPrefab.transform.rotation;
                            // The hit height is discarded, so the effect always appears at world y
                            // = 48. For example, a hit at (3, 0.5, 7) spawns at (3, 48, 7).
                            Vector3 pos = new Vector3(
                                this.hit.point.x,
                                0,
                                this.hit.point.z
                                );
                            pos.y = pos.y + 48;
                            Instantiate(this.snowFlakesPrefab, pos, rot);
                            
                            this.move = true;
                            this.transform.animation.CrossFade("run");
                            // Assigning the run clip is also what lets onMarkerFound detect an
                            // interrupted run by its name.
                            this.audioSource.clip = this.runSound;
                            this.audioSource.loop = true;
                            this.audioSource.Play();

                            // A hit on an object named "Plane" sends movement through the wall
                            // branch instead. Because the first branch requires !wall, only one
                            // branch moves the character per frame.
                            if ((this.hit.transform.name) == "Plane") {
                                this.wall = true;
                            }
                            // Rewinding idle makes the later CrossFade back to idle start from its
                            // first frame.
                            this.animation.Rewind("idle");
                        } // if the ray did not hit a collider, this action does nothing
                    }
                }
            }
            // The second value printed is the negation of wall.
            DLog.l("Move? " + move + ", Wall? "+!wall, MethodBase.GetCurrentMethod(), DLOG_ON);
            if (move && !wall) {
                DLog.l("Moving", MethodBase.GetCurrentMethod(), DLOG_ON);
                // The target keeps the character's own height, so it moves only horizontally and
                // LookAt does not tilt it.
                target = new Vector3(this.hit.point.x, this.transform.position.y, this.hit.point.z);
                this.transform.LookAt(target);
                // MoveTowards never overshoots. For example, from 40 units away at speed 15 the
                // distance goes 25, 10, 0, so the 0.3 check is always met.
                this.transform.position = Vector3.MoveTowards(this.transform.position, target, this.speed);
                DLog.l("Transform position: " + this.transform.position + " " + Time.maximumDeltaTime, MethodBase.GetCurrentMethod(), DLOG_ON);
                if (Vector3.Distance(this.transform.position, target) <= 0.3f) {
                    this.move = false;
                    this.transform.animation.CrossFade("idle");
                    this.audioSource.clip = this.idleSound;
                    this.audioSource.loop = true;
                    this.audioSource.Play();
                    DLog.l("Move finished: " + target, MethodBase.GetCurrentMethod(), DLOG_ON);
                    this.animation.Rewind("run");
                }
            }
            // This branch matches the one above but also clears wall on arrival, so later taps use
            // the normal branch again.
            if (wall) {
                DLog.l("Moving to wall", MethodBase.GetCurrentMethod(), DLOG_ON);
                target = new Vector3(this.hit.point.x, this.transform.position.y, this.hit.point.z);
                this.transform.LookAt(target);
                this.transform.position = Vector3.MoveTowards(this.transform.position, target, this.speed);
                if (Vector3.Distance(this.transform.position, target) <= 0.3f) {
                    this.move = false;
                    this.wall = false;
                    this.transform.animation.CrossFade("idle");
                    this.audioSource.clip = this.idleSound;
                    this.audioSource.loop = true;
                    this.audioSource.Play();
                    DLog.l("Move finished " + target, MethodBase.GetCurrentMethod(), DLOG_ON);
                    this.animation.Rewind("run");
                }
            }
        }
    }

    /// <summary>
    /// Places the character at the grandparent's world x and z, keeps its height, and sets a local
    /// yaw of 180 degrees. Without a parent or grandparent, x and z become 0. The move and wall
    /// flags are left as they are.
    /// </summary>
    public virtual void MoveToOrigin() {
        Transform parent = this.gameObject.transform.parent;
        Transform grandparent = null;
        Vector3 ppos = new Vector3();
        if (parent != null) {
            grandparent = parent.parent;
            if (grandparent != null) {
                ppos = grandparent.position;
            }
        }
        this.transform.position = new Vector3(ppos.x, this.transform.position.y, ppos.z);
        this.transform.localEulerAngles = new Vector3(0, 180, 0);
    }
}
