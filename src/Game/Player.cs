/*
 * Runs an automatic parkour character. Each physics step it casts rays forward, down, right and
 * left, and turns the hits into running, jumps, climbs, wall runs, speed boosts and respawns.
 * FixedUpdate reads the hits and sets shared flags, while Jump, BoostJump, LeftRightJump and
 * IncSpeed apply impulses and animator parameters. LateUpdate adds extra pull while falling.
 * Onetime gates most actions so that only one fires until it is set back by landing, a delayed
 * OneTimeTrue call, a wall-run event or the one-second timer after a climb.
 */
using System.Collections.Generic;
using UnityEngine;

public class Player : MonoBehaviour
{
    Rigidbody _rigidbody;
    Animator _animator;
    public float Speed;
    public GameObject player;
    /// <summary>
    /// Gate for one-shot actions. It is cleared when a jump, boost or slide fires, and set back by
    /// landing, OneTimeTrue, wall-run changes or the post-climb timer.
    /// </summary>
    bool Onetime = true;
    /// <summary>
    /// True while airborne after a jump or wall-run start. The next ground hit on a climbable
    /// object clears it and re-arms Onetime.
    /// </summary>
    bool JumpCheck;
    /// <summary>
    /// Keeps the land effect from playing when the airborne phase began from a climb.
    /// </summary>
    bool wasclimb = true;
    /// <summary>
    /// Latch that lets the wall-ahead jump fire once. It is cleared when the runner jumps off a
    /// ground edge.
    /// </summary>
    bool JumpCheckForward;
    /// <summary>
    /// Left and Right are set while wall running on that side, and each one blocks the opposite
    /// side's checks.
    /// </summary>
    bool Left;
    bool Right;
    public static bool Leftflag = true;
    public static bool Rightflag = true;
    /// <summary>
    /// Makes the wall-run start block run once per wall contact.
    /// </summary>
    bool WallRunReady = true;
    bool ClimbCheck;
    bool timeCheck;
    /// <summary>
    /// True during a wall run, so that moving away from or losing the wall triggers LeftRightJump.
    /// </summary>
    bool LeftRight;
    /// <summary>
    /// Seconds accumulated since a climb ended. It re-arms Onetime after one second.
    /// </summary>
    float timecheckCount;
    /// <summary>
    /// Scales jump and drive forces. IncSpeed keeps it equal to MoveSpeed - 1.
    /// </summary>
    float multiplier = 1;
    float MoveSpeed = 1f;
    public ParticleSystem Run;
    public ParticleSystem jump;
    public ParticleSystem land;
    public ParticleSystem jumpleft;
    public ParticleSystem jumpright;
    public ParticleSystem Speedup;
    public ParticleSystem speedlines;
    public ParticleSystem bigjump;
    /// <summary>
    /// Name prefixes that NameContains treats as climbable or runnable surfaces.
    /// </summary>
    string[] ClimbObjects = new string[] {"Building", "grilling", "SC_Prop_Construction", "SC_Prop_Roof_Entrance" };
    
    /// <summary>
    /// FogCollide keeps distance sorted and Tempdistance in spawn order, so the smallest value can
    /// be mapped back to its spawn index.
    /// </summary>
    List<float> distance = new List<float>();
    List<float> Tempdistance = new List<float>();
    public List<GameObject> SpawnPositions = new List<GameObject>();
    public List<GameObject> Spawns = new List<GameObject>();
    public GameObject[] players;
    public GameObject[] Breclets;
    public GameObject lefthand;
    public GameObject righthand;
    /// <summary>
    /// Height on the previous LateUpdate, used to detect falling.
    /// </summary>
    float height;
    // Start is called before the first frame update
    void Start()
    {
        // Runs first so the selected model and bracelets exist before the child lookup below.
        ChangeCH();
        height = transform.position.y;
        // Destroy in ChangeCH takes effect at the end of the frame, so this can still return the
        // old model. FixedUpdate re-fetches once that object reads as destroyed.
        player = gameObject.transform.GetChild(0).GetChild(1).gameObject;
        _animator = player.GetComponent<Animator>();
        _rigidbody = GetComponent<Rigidbody>();
        
    }

    void FixedUpdate()
    {
        if(!player)
        {
            player = gameObject.transform.GetChild(0).GetChild(1).gameObject;
            _animator = player.GetComponent<Animator>();
            return;
        }
        
        // Disables collisions between objects on layer 8. This is reapplied every step.
        Physics.IgnoreLayerCollision(8, 8);
        RaycastHit hit;
        RaycastHit hitForward;
        RaycastHit hitAhead;
        
        // Casts along world +Z, not the body's facing, for up to 200 units.
        if (Physics.Raycast(transform.position,Vector3.forward,out hitForward, 200))
        {
            
            // A climbable wall 1 to 3 units ahead triggers one jump. Distances from 0.6 to 1 fall
            // into neither branch.
            if (NameContains("Building", hitForward.collider.transform) && Vector3.Distance(transform.position, hitForward.point) < 3 && Vector3.Distance(transform.position, hitForward.point) > 1)
            {
                if (!JumpCheckForward && !ClimbCheck)
                {
                    Jump();
                    wasclimb = false;
                    JumpCheckForward = true;
                }
                
            }
            else if(NameContains("Building", hitForward.collider.transform) && Vector3.Distance(transform.position, hitForward.point) < 0.6f)
            {
                // Within 0.6 units of a wall the runner climbs.
                ClimbCheck = true;
                wasclimb = true;
                Run.Stop();
                // Velocity is set directly rather than added. With the default 0.02 s fixed step
                // this gives 4 units per second upward.
                _rigidbody.velocity = transform.up * 200 * Time.deltaTime;
                _animator.SetBool("Climb", true);
            }
            
            if(Onetime)
            {
                if(hitForward.collider.gameObject.name == "SliderBoost 1" || hitForward.collider.gameObject.name == "SliderBoost" ||
                    hitForward.collider.gameObject.name == "Slide" || hitForward.collider.gameObject.name=="SliderBoost 2")
                {
                    
                    // A named slide object on layer 12, within 5 units, starts the jump-over
                    // animation and a speed increase.
                    if (hitForward.collider.gameObject.layer == 12 && Vector3.Distance(transform.position, hitForward.point) < 5)
                    {
                        Onetime = false;
                        _animator.SetTrigger("Jump Over");
                        _animator.SetFloat("Jump Over Float", 0);
                        if (!Speedup.isPlaying)
                        {
                            Speedup.Play();
                        }
                        IncSpeed(0.1f);
                    }
                }
                
            } if(Onetime && hitForward.collider.gameObject.name == "MeshCollider" && hitForward.collider.gameObject.layer == 13 && Vector3.Distance(transform.position, hitForward.point) < 7)
            {
                // A MeshCollider on layer 13 within 7 units gives a small upward impulse and a
                // jump-over.
                Onetime = false;
                _rigidbody.AddForce(transform.up * Time.deltaTime * 10, ForceMode.Impulse);
                _animator.SetTrigger("Jump Over");
                
                // The integer overload sets the float to a whole number from 3 to 7.
                _animator.SetFloat("Jump Over Float", Random.Range(3, 8));
                if (!Speedup.isPlaying)
                {
                    Speedup.Play();
                }
                IncSpeed(0.1f);
            }
            else if(Onetime && hitForward.collider.gameObject.name == "JumpBoost" && hitForward.collider.gameObject.layer ==11 && Vector3.Distance(transform.position, hitForward.point) < 2)
            {
                
                // A JumpBoost on layer 11 within 2 units ahead gives the large boosted jump.
                BoostJump();
            }
        }
        
        
        
        if(Physics.Raycast(transform.position,-Vector3.up, out hit, 200))
        {
            // Standing within 1.5 units of a climbable object counts as being on the ground.
            if(NameContains("Building", hit.collider.transform) && Vector3.Distance(transform.position, hit.point) < 1.5f)
            {
                if(Onetime && hit.collider.gameObject.name == "JumpBoost" && hit.collider.gameObject.layer ==11 && Vector3.Distance(transform.position, hit.point) < 2)
                {
                
                    BoostJump();
                }
                else
                {
                    // The first grounded step after a jump handles the landing: it re-arms
                    // Onetime, clears On Air, and plays the land effect unless the air phase came
                    // from a climb.
                    if (JumpCheck)
                    {
                        Onetime = true;
                        JumpCheck = false;
                        if (!land.isPlaying && !wasclimb)
                        {
                            land.Play();
                        }
                        _animator.SetBool("On Air", false);
                    }
                    if (!Run.isPlaying)
                    {
                        Run.Play();
                    }
                    // Forward drive while grounded, scaled by the current speed multiplier.
                    _rigidbody.AddForce(transform.forward * (Speed*multiplier) * Time.deltaTime);
                }
                
            }
            else if(!ClimbCheck && Onetime && !timeCheck && !_animator.GetBool("On Air"))
            {
                // There is no climbable ground close below, so the runner is at an edge. It jumps
                // unless climbing, in the post-climb cooldown or already airborne, and resets the
                // forward-jump latch.
                JumpCheckForward = false;
                wasclimb = false;
                if(!jump.isPlaying)
                {
                    jump.Play();
                    speedlines.Play();
                    Run.Stop();
                }
                Jump();
            }
            else if(Physics.Raycast(new Vector3(transform.position.x,transform.position.y, transform.position.z + 1), -Vector3.up, out hitAhead, 200) && Onetime && _animator.GetBool("On Air") && Vector3.Distance(new Vector3(transform.position.x, transform.position.y, transform.position.z+ 1), hitAhead.point) < 1)
            {
                // While airborne with ground within 1 unit below a point 1 unit ahead in +Z, it
                // nudges forward and pushes up and forward to carry onto the ledge.
                transform.position = new Vector3(transform.position.x,transform.position.y, transform.position.z+ 0.02f);
                _rigidbody.AddForce(transform.up * 200 * Time.deltaTime);
                _rigidbody.AddForce(transform.forward * 400 * Time.deltaTime);
            }
            if (hit.collider.name == "VerticalFog" && Vector3.Distance(transform.position, hit.point) < 1.5f)
            {
                // Landing near VerticalFog sends the runner to the nearest spawn.
                FogCollide();
            }
        }
        else
        {
            // With no ground within 200 units below, it jumps. Onetime still gates this.
            Jump();
        }
        
        if(Physics.Raycast(new Vector3(transform.position.x, transform.position.y - 0.1f, transform.position.z), Vector3.forward, out hit, 200))
        {
            // The ray starts 0.1 below center. When the wall ahead is now farther than 1 unit
            // during a climb, the top has been reached, so the climb ends with a small forward and
            // upward hop and the cooldown timer starts.
            if(Vector3.Distance(new Vector3(transform.position.x, transform.position.y -0.1f, transform.position.z), hit.point) > 1 && ClimbCheck)
            {
                timeCheck = true;
                ClimbCheck = false;
                _rigidbody.AddForce(transform.forward * 50 * Time.deltaTime, ForceMode.Impulse);
                _rigidbody.AddForce(transform.up * 50 * Time.deltaTime, ForceMode.Impulse);
                _animator.SetBool("Climb", false);
                _animator.SetBool("On Air", false);
            }
        }
        else if(ClimbCheck)
        {
            // The wall ahead has vanished entirely during a climb, so it ends the climb the same
            // way.
            timeCheck = true;
            ClimbCheck = false;
            _rigidbody.AddForce(transform.forward * 50 * Time.deltaTime, ForceMode.Impulse);
            _rigidbody.AddForce(transform.up * 50 * Time.deltaTime, ForceMode.Impulse);
            _animator.SetBool("Climb", false);
            _animator.SetBool("On Air", false);
        }
        RaycastHit hitSide;
        
        if (Physics.Raycast(transform.position, Vector3.right, out hitSide, 400))
        {
            
            // An object whose parent is named Left, within 1 unit on the right, counts as fog.
            // This line reads the parent's name.
            if(hitSide.collider.transform.parent.name == "Left" && Vector3.Distance(transform.position, hitSide.point) < 1)
            {
                FogCollide();
            }
            // A Building within 1 unit on the right starts a wall run once per contact. Every step
            // afterwards it pushes slightly down and forward along the wall.
            if (Left==false && NameContain("Building", hitSide.collider.transform) && Vector3.Distance(transform.position, hitSide.point) < 1)
            {
                
                if (WallRunReady)
                {
                    Onetime = true;
                    Right = true;
                    LeftRight = true;
                    JumpCheck = true;
                    WallRunReady = false;
                    _animator.SetBool("On Air", true);
                    _animator.SetBool("Wall Run R",true);
                }
                _rigidbody.AddForce(-transform.up * 20 * Time.deltaTime);
                _rigidbody.AddForce(transform.forward * Speed * Time.deltaTime);
            }
            else if(Left==false &&NameContain("Building", hitSide.collider.transform) && Vector3.Distance(transform.position, hitSide.point) > 1 && LeftRight)
            {
                // The wall is now more than 1 unit away during a wall run, so the runner jumps off
                // and can wall run again.
                Onetime = true;
                Right = false;
                WallRunReady = true;
                LeftRight = false;
                LeftRightJump();
                if(!jumpright.isPlaying)
                {
                    jumpright.Play();
                }
                
            }
        }
        else if(Right)
        {
            // Nothing to the right while wall running right, so the runner jumps off.
            Right = false;
            WallRunReady = true;
            LeftRight = false;
            LeftRightJump();
        }

        if(Physics.Raycast(transform.position, -Vector3.right, out hitSide, 400))
        {
            if(hitSide.collider.transform.parent.name == "Right" && Vector3.Distance(transform.position, hitSide.point) < 1)
            {
                FogCollide();
            }
            // Mirror of the right-side wall run. It is blocked while running on the right wall.
            if(Right==false && NameContain("Building",hitSide.collider.transform) && Vector3.Distance(transform.position, hitSide.point) < 1)
            {
                

                if (WallRunReady)
                {
                    Onetime = true;
                    Left = true;
                    LeftRight = true;
                    JumpCheck = true;
                    WallRunReady = false;
                    _animator.SetBool("On Air", true);
                    _animator.SetBool("Wall Run L", true);
                }
                _rigidbody.AddForce(-transform.up * 20 * Time.deltaTime);
                _rigidbody.AddForce(transform.forward * Speed*Time.deltaTime);
            }
            else if (Right == false && NameContain("Building", hitSide.collider.transform) && Vector3.Distance(transform.position, hitSide.point) > 1 && LeftRight)
            {
                Onetime = true;
                Left = false;
                LeftRight = false;
                WallRunReady = true;
                LeftRightJump();
                if(!jumpleft.isPlaying)
                {
                    jumpleft.Play();
                }
            }
        }
        else if(Left)
        {
            // Nothing to the left while wall running left, so the runner jumps off.
            Left = false;
            LeftRight = false;
            WallRunReady = true;
            LeftRightJump();
        }
        // Post-climb cooldown. FixedUpdate deltas add up until one second has passed, and then
        // Onetime is re-armed.
        if (timeCheck)
        {
            timecheckCount += Time.deltaTime;
            if(timecheckCount >=1)
            {
                Onetime = true;
                timeCheck = false;
                timecheckCount = 0;
            }
        }
    }
    private void LateUpdate()
    {
        // When y dropped since the last frame while airborne and not wall running, it adds
        // downward and forward impulses for a faster fall. Height is updated either way.
        if (height > transform.position.y && _animator.GetBool("On Air") && !Left && !Right)
        {
            _rigidbody.AddForce(-transform.up * 25 * Time.deltaTime, ForceMode.Impulse);
            _rigidbody.AddForce(transform.forward * 20 * Time.deltaTime, ForceMode.Impulse);
            height = transform.position.y;
        }
        else
            height = transform.position.y;
    }
    /// <summary>
    /// Big jump gated by Onetime. The up impulse uses Speed/12 and the forward impulse uses
    /// Speed/4, both scaled by multiplier and deltaTime. IncSpeed re-arms Onetime after 0.5 s.
    /// </summary>
    void BoostJump()
    {

        if (Onetime)
        {
            Onetime = false;
            
            if (!Speedup.isPlaying)
            {
                Speedup.Play(); bigjump.Play(); speedlines.Play();
            }
            
            _rigidbody.AddForce(transform.up * Time.deltaTime * (Speed / 12) * multiplier, ForceMode.Impulse);

            _rigidbody.AddForce(transform.forward * Time.deltaTime * (Speed / 4) * multiplier, ForceMode.Impulse);
            _animator.SetTrigger("Jump");
            _animator.SetFloat("Jump Float", Random.Range(1, 9));
            _animator.SetBool("On Air", true);
            JumpCheck = true;
            IncSpeed(0.2f);
        }
    }
    /// <summary>
    /// Jump off a wall. It zeroes velocity first so that the wall-run drift does not add in, then
    /// applies up Speed/2 and forward Speed. It leaves Onetime to the callers.
    /// </summary>
    void LeftRightJump()
    {
        _rigidbody.velocity = Vector3.zero;
        _rigidbody.AddForce(transform.up * Time.deltaTime * (Speed / 2) * multiplier, ForceMode.Impulse);

        _rigidbody.AddForce(transform.forward * Time.deltaTime * Speed * multiplier, ForceMode.Impulse);
        _animator.SetBool("Wall Run L", false);
        _animator.SetBool("Wall Run R", false);
    }
    
    /// <summary>
    /// Adds to MoveSpeed, clamped to 2..4. Example: starting at 1, IncSpeed(0.1) gives 1.1, clamped
    /// to 2, so multiplier is 1 and Move is 3. At the cap MoveSpeed is 4, multiplier is 3 and Move
    /// is 5. This class never lowers it.
    /// </summary>
    void IncSpeed(float speed)
    {
        MoveSpeed = Mathf.Clamp(MoveSpeed + speed, 2,4);
        multiplier = MoveSpeed-1;
        _animator.SetFloat("Move", Mathf.Round(MoveSpeed + 1));
        Invoke("OneTimeTrue", 0.5f);
    }
    /// <summary>
    /// Called by name through Invoke to re-arm one-shot actions.
    /// </summary>
    void OneTimeTrue()
    {
        Onetime = true;
    }
    /// <summary>
    /// Normal jump gated by Onetime. It zeroes velocity, then applies up Speed/3.5 and forward
    /// Speed/2, both times multiplier. Onetime is re-armed after 0.2 s.
    /// </summary>
    void Jump()
    {
        
        if (Onetime)
        {
            
            Onetime = false;
            JumpCheck = true;
            _rigidbody.velocity = Vector3.zero;
            _rigidbody.AddForce(transform.up*Time.deltaTime * (Speed/3.5f) * multiplier, ForceMode.Impulse);
            
            _rigidbody.AddForce(transform.forward *( (Speed / 2 * multiplier) )*Time.deltaTime, ForceMode.Impulse);
            _animator.SetTrigger("Jump");
            _animator.SetBool("On Air", true);
            Invoke("OneTimeTrue", 0.2f);
            
        }
    }
    /// <summary>
    /// Ignores its first argument. It returns true when the name starts with any ClimbObjects
    /// prefix, ignoring case in the current culture.
    /// </summary>
    bool NameContains(string start, Transform transform)
    {
        for (int i = 0; i < ClimbObjects.Length; i++)
        {
            if (transform.name.StartsWith(ClimbObjects[i], System.StringComparison.CurrentCultureIgnoreCase))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Single-prefix version, with the same case-insensitive StartsWith.
    /// </summary>
    bool NameContain(string start, Transform transform)
    {
        if (transform.name.StartsWith(start, System.StringComparison.CurrentCultureIgnoreCase))
        {
            return true;
        }
        return false;
    }

    private void OnCollisionExit(Collision col)
    {
        // Leaving a grilling object sets Onetime first so that Jump is not blocked, then adds a
        // forward impulse before jumping.
        if(NameContain("grilling", col.transform))
        {
            Onetime = true;
            _rigidbody.AddForce(transform.forward * (Speed / 2) * Time.deltaTime, ForceMode.Impulse);
            Jump();
        }
    }
    private void OnTriggerEnter(Collider col)
    {
        // Entering a billboard_mesh trigger gives a speed boost once per Onetime window.
        if(Onetime && col.gameObject.name == "billboard_mesh")
        {
            Onetime = false;
            if (!Speedup.isPlaying)
            {
                Speedup.Play();
            }
            IncSpeed(0.1f);
        }
        // A layer 14 trigger calls CompleteStage on the first GameManager found.
        if(col.gameObject.layer == 14)
        {
            FindObjectOfType<GameManager>().CompleteStage();   
        }
    }
    

    void FogCollide()
    {
        _animator.SetBool("Wall Run L", false);
        _animator.SetBool("Wall Run R", false);
        // Clears the previous results so that each respawn rebuilds the lists from scratch.
        distance.Clear();
        Tempdistance.Clear();
        SpawnPositions.Clear();
        Spawns.Clear();
        // Gathers every child of every object tagged Respawn as a spawn point.
        GameObject[] respawns = GameObject.FindGameObjectsWithTag("Respawn");
        for (int i = 0; i < respawns.Length; i++)
        {
            for (int j = 0; j < respawns[i].transform.childCount; j++)
            {
                Spawns.Add(respawns[i].transform.GetChild(j).gameObject);
            }
           
        }
        for(int k = 0; k < Spawns.Count; k++)
        {
            SpawnPositions.Add(Spawns[k].gameObject);
        }
        for(int i = 0; i < SpawnPositions.Count; i++)
        {
            distance.Add(Vector3.Distance(transform.position, SpawnPositions[i].transform.position));
            Tempdistance.Add(distance[i]);
        }

        // Example: distances [5, 2, 9] sort to [2, 5, 9], and IndexOf(2) in the unsorted copy is
        // 1, so spawn 1 is used. On ties the earliest spawn wins. At least one spawn child must
        // exist, because distance[0] is read.
        distance.Sort();

        int index = Tempdistance.IndexOf(distance[0]);
        transform.position = SpawnPositions[index].transform.position;
    }
    /// <summary>
    /// Puts the model chosen by the Selected PlayerPrefs index under the first child and destroys
    /// the current model at index 1. It then finds both hand bones by path and attaches the
    /// bracelet chosen by Selectedbrec to each hand. GetInt returns 0 when a key is missing.
    /// </summary>
    public void ChangeCH()
    {
        GameObject model = Instantiate(players[PlayerPrefs.GetInt("Selected")].gameObject, transform.GetChild(0).transform, false);
        Destroy(transform.GetChild(0).GetChild(1).gameObject);
        lefthand = model.transform.Find("mixamorig:Hips/mixamorig:Spine/mixamorig:Spine1/mixamorig:Spine2/mixamorig:LeftShoulder/mixamorig:LeftArm/mixamorig:LeftForeArm/mixamorig:LeftHand").gameObject;
        righthand = model.transform.Find("mixamorig:Hips/mixamorig:Spine/mixamorig:Spine1/mixamorig:Spine2/mixamorig:RightShoulder/mixamorig:RightArm/mixamorig:RightForeArm/mixamorig:RightHand").gameObject;
        Instantiate(Breclets[PlayerPrefs.GetInt("Selectedbrec")].gameObject, lefthand.transform, false);
        Instantiate(Breclets[PlayerPrefs.GetInt("Selectedbrec")].gameObject, righthand.transform, false);
        
    }
    
}
