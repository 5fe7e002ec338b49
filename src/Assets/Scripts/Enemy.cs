/*
 * Drives a runner enemy each physics step by casting rays along world forward, down and both
 * sides, and turning what they hit into jumps, climbs, wall runs, speed-ups or a respawn. Hits
 * count as climbable by name prefix, and the boolean fields form a small state machine shared
 * across steps and with the collision callbacks. Onetime gates one-shot actions: each jump or
 * speed-up closes it, and landing, wall runs, a half-second Invoke from IncSpeed or the one-second
 * timer after a climb reopen it. Forces scale with Speed and with multiplier, which tracks the
 * clamped MoveSpeed.
 */
using System.Collections.Generic;
using UnityEngine;

public class Enemy : MonoBehaviour
{
    public float Speed;
    Rigidbody _rigidbody;
    Animator _animator;
    /// <summary>
    /// Scale applied to run and jump forces; IncSpeed keeps it equal to MoveSpeed, which is clamped
    /// to 1..4.
    /// </summary>
    float multiplier = 1;
    float MoveSpeed = 1;
    /// <summary>
    /// Gate for one-shot actions; cleared when an action fires so it cannot repeat on the next
    /// physics steps.
    /// </summary>
    bool Onetime = true;
    /// <summary>
    /// Lets a wall run initialise only once until the enemy leaves that wall.
    /// </summary>
    bool WallRunReady = true;
    public GameObject player;
    /// <summary>
    /// Set whenever the enemy leaves the ground so the next landing reopens Onetime and clears On
    /// Air.
    /// </summary>
    bool JumpCheck = false;
    /// <summary>
    /// Latch so the near-building jump fires once per approach; a ground-edge jump resets it.
    /// </summary>
    bool JumpCheckForward = false;
    bool Left = false;
    bool Right = false;
    bool ClimbCheck = false;
    bool timeCheck = false;
    /// <summary>
    /// Shared by both sides: true while either wall run is active, so leaving the wall ends the run
    /// only once.
    /// </summary>
    bool LeftRight = false;
    /// <summary>
    /// Seconds since a climb finished; after one second the gate reopens.
    /// </summary>
    float timecheckCount;
    /// <summary>
    /// Name prefixes that count as climbable surfaces in NameContains.
    /// </summary>
    string[] ClimbObjects = new[] { "Building", "grilling", "SC_Prop_Construction", "SC_Prop_Roof_Entrance" };
    private List<float> distance = new List<float>();
    private List<float> Tempdistance = new List<float>();
    public List<GameObject> SpawnPositions = new List<GameObject>();
    void Awake()
    {
        // Adds 4 per stored level, so level 3 adds 12; with no saved LevelNo, GetInt returns 0 and
        // Speed is unchanged.
        Speed += PlayerPrefs.GetInt("LevelNo") * 4;
        // The model is the second child of the first child; its Animator drives all animation
        // states.
        player = gameObject.transform.GetChild(0).GetChild(1).gameObject;
        _rigidbody = GetComponent<Rigidbody>();
    }

    void FixedUpdate()
    {
        if (player == null)
        {
            // Re-fetches the model from the same child path and caches its Animator, then skips
            // this step so no ray logic runs without it.
            player = gameObject.transform.GetChild(0).GetChild(1).gameObject;
            _animator = player.GetComponent<Animator>();
            return;
        }
        // Stops objects on layer 8 from colliding with each other, so enemies on that layer pass
        // through one another.
        Physics.IgnoreLayerCollision(8,8, true);
        RaycastHit hit, hitForward, hitAhead;
        // Uses world +Z rather than the enemy's facing, so turning the enemy does not turn this
        // ray.
        if (Physics.Raycast(transform.position, Vector3.forward, out hitForward, 200))
        {
            // Between 1 and 3 units from a climbable face, jump once per approach unless already
            // climbing.
            if(NameContains("Building", hitForward.collider.transform) && Vector3.Distance(transform.position, hitForward.point) <3 && Vector3.Distance(transform.position, hitForward.point) > 1)
            {
                if (!JumpCheckForward && !ClimbCheck)
                {
                    Jump();
                    JumpCheckForward = true;
                }
            }
            else if (NameContains("Building", hitForward.collider.transform) && Vector3.Distance(transform.position, hitForward.point) < 0.6f)
            {
                ClimbCheck = true;
                // Climbing replaces velocity each step; with a 0.02 s physics step this is 4 units
                // per second upward.
                _rigidbody.velocity = transform.up * 200 * Time.deltaTime;
                _animator.SetBool("Climb", true);
            }
            // Obstacle reactions match exact object names plus layers; each closes the gate and
            // speeds up, and IncSpeed reopens the gate half a second later.
            if (Onetime && hitForward.collider.gameObject.name == "Slide" && hitForward.collider.gameObject.layer == 12 && Vector3.Distance(transform.position,hitForward.point)<5)
            {
                Onetime = false;
                _animator.SetTrigger("Jump Over");
                _animator.SetFloat("Jump Over Float", 0);
                IncSpeed(0.05f);

            }
            else if (Onetime && hitForward.collider.gameObject.name == "MeshCollider" && hitForward.collider.gameObject.layer == 13 && Vector3.Distance(transform.position, hitForward.point) < 7)
            {
                Onetime = false;
                _rigidbody.AddForce(transform.up * Time.deltaTime * 10f, ForceMode.Impulse);
                _animator.SetTrigger("Jump Over");
                // Integer Range excludes the max, so the vault variant is 3 to 7.
                _animator.SetFloat("Jump Over Float", UnityEngine.Random.Range(3, 8));
                IncSpeed(0.05f);
            }
            else if(Onetime && hitForward.collider.gameObject.name == "JumpBoost" && hitForward.collider.gameObject.layer == 11 && Vector3.Distance(transform.position, hitForward.point) < 2)
            {
                BoostJump();
            }
        }
        // Ground probe: within 1.5 units of a climbable surface counts as standing on it.
        if (Physics.Raycast(transform.position, Vector3.down, out hit, 200))
        {
            if (NameContains("Building", hit.collider.transform) && Vector3.Distance(transform.position, hit.point) < 1.5f)
            {
                // First ground contact after leaving the ground reopens the gate and ends the
                // airborne animation.
                if (JumpCheck)
                {
                    Onetime = true;
                    JumpCheck = false;
                    _animator.SetBool("On Air", false);
                }
                if (Onetime && hit.collider.gameObject.name == "JumpBoost" && hit.collider.gameObject.layer == 11 && Vector3.Distance(transform.position, hit.point) < 2)
                {
                    BoostJump();
                }
                else
                {
                    // Run force grows with the speed multiplier; at multiplier 2 the push doubles.
                    _rigidbody.AddForce(transform.forward * (Speed * multiplier) * Time.deltaTime);
                }
            }
            else if (!ClimbCheck && Onetime && !timeCheck && !_animator.GetBool("On Air"))
            {
                JumpCheckForward = false;
                Jump();
            }
            else if (Physics.Raycast(new Vector3(transform.position.x, transform.position.y, transform.position.z + 1), Vector3.down, out hitAhead, 200) && _animator.GetBool("On Air") && Vector3.Distance(new Vector3(transform.position.x, transform.position.y, transform.position.z + 1), hitAhead.point) < 1)
            {
                transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z + 0.02f);
                _rigidbody.AddForce(transform.up * 200 * Time.deltaTime);
                _rigidbody.AddForce(transform.forward * 400 * Time.deltaTime);
            }
            // Checked regardless of the branches above; touching fog sends the enemy to the
            // nearest spawn.
            if(hit.collider.name == "VerticalFog" && Vector3.Distance(transform.position, hit.point) < 1.5f)
            {
                FogCollide();
            }
        }
        else
        {
            // Nothing below within 200 units triggers a jump attempt, which Onetime may still
            // block.
            Jump();
        }
        // Probe 0.1 below centre; while climbing, a distant wall here means the top has been
        // reached.
        if (Physics.Raycast(new Vector3(transform.position.x, transform.position.y-0.1f, transform.position.z), Vector3.forward, out hit, 200))
        {
            if(Vector3.Distance(new Vector3(transform.position.x, transform.position.y - 0.1f, transform.position.z), hit.point) >1)
            {
                if (ClimbCheck)
                {
                    // Ending the climb starts the one-second timer before the gate reopens and
                    // throws the enemy up and over the edge.
                    timeCheck = true;
                    ClimbCheck = false;
                    _rigidbody.AddForce(transform.forward*50 * Time.deltaTime, ForceMode.Impulse);
                    _rigidbody.AddForce(transform.up * 50 * Time.deltaTime, ForceMode.Impulse);
                    _animator.SetBool("Climb", false);
                    _animator.SetBool("On Air", false);

                }
            }
            
        }
        else
        {
            // No hit at all also ends a climb, the same as a distant wall.
            if (ClimbCheck)
            {
                timeCheck = true;
                ClimbCheck = false;
                _rigidbody.AddForce(transform.forward *50* Time.deltaTime, ForceMode.Impulse);
                _rigidbody.AddForce(transform.up * 50 * Time.deltaTime, ForceMode.Impulse);
                _animator.SetBool("Climb", false);
                _animator.SetBool("On Air", false);
            }
        }
        // The right-wall check uses only the Building prefix, unlike the climb checks.
        if (Physics.Raycast(transform.position, Vector3.right, out hit, 400))
        {
            if (!Left && NameContain("Building", hit.collider.transform) && Vector3.Distance(transform.position, hit.point) < 1)
            {
                // Wall-run setup runs once per wall; JumpCheck makes the later landing reopen the
                // gate.
                if (WallRunReady)
                {
                    Onetime = true;
                    Right = true;
                    LeftRight = true;
                    JumpCheck = true;
                    WallRunReady = false;
                    _animator.SetBool("On Air", true);
                    _animator.SetBool("Wall Run R", true);
                }
                // Each step on the wall: a slight downward pull and a forward push scaled by
                // Speed.
                _rigidbody.AddForce(-transform.up * 20 * Time.deltaTime);
                _rigidbody.AddForce(transform.forward * Speed * Time.deltaTime);
            }
            else if (!Left && NameContain("Building", hit.collider.transform) && Vector3.Distance(transform.position, hit.point) > 1 && LeftRight)
            {
                Onetime = true;
                Right = false;
                WallRunReady = true;
                LeftRight = false;
                LeftRightJump();
            }
        }
        else if (Right)
        {
            Right = false;
            WallRunReady = true;
            LeftRight = false;
            LeftRightJump();
        }
        // The left wall mirrors the right; each side is blocked while the other is active.
        if (Physics.Raycast(transform.position, -Vector3.right, out hit, 400))
        {
            if (!Right && NameContain("Building", hit.collider.transform) && Vector3.Distance(transform.position, hit.point) < 1)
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
                _rigidbody.AddForce(transform.forward * Speed * Time.deltaTime);
            }
            else if (!Right && NameContain("Building", hit.collider.transform) && Vector3.Distance(transform.position, hit.point) > 1 && LeftRight)
            {
                Onetime = true;
                Left = false;
                LeftRight = false;
                WallRunReady = true;
                LeftRightJump();
            }
        }
        else if (Left)
        {
            Left = false;
            LeftRight = false;
            WallRunReady = true;
            LeftRightJump();
        }
        // Post-climb cooldown: with a 0.02 s step the gate reopens after about 50 steps.
        if (timeCheck)
        {
            timecheckCount += Time.deltaTime;
            if (timecheckCount >= 1f)
            {
                Onetime = true;
                timeCheck = false;
                timecheckCount = 0f;
            }
        }
    }

    /// <summary>
    /// Closes the gate, then resets multiplier to 1 so the boost impulses use base strength;
    /// IncSpeed afterwards sets multiplier to MoveSpeed plus 0.1, e.g. from 1.2 to 1.3.
    /// </summary>
    private void BoostJump()
    {
        Onetime = false;
        multiplier = 1;
        JumpCheck = true;
        _rigidbody.AddForce(transform.up * Time.deltaTime * (Speed / 2) * multiplier, ForceMode.Impulse);
        _rigidbody.AddForce(transform.forward * Time.deltaTime * 100 * multiplier, ForceMode.Impulse);
        _animator.SetTrigger("Jump");
        _animator.SetFloat("Jump Float", UnityEngine.Random.Range(1, 9));
        _animator.SetBool("On Air", true);
        IncSpeed(0.1f);
    }
    /// <summary>
    /// Hop used when a wall run ends: upward impulse only, clearing both wall-run animation flags.
    /// </summary>
    private void LeftRightJump()
    {
        _rigidbody.AddForce(transform.up * Time.deltaTime * Speed * multiplier, ForceMode.Impulse);
        _animator.SetBool("Wall Run L", false);
        _animator.SetBool("Wall Run R", false);
    }
    /// <summary>
    /// Clamps to 1..4, e.g. 3.95 plus 0.1 gives 4, copies the result to multiplier and the
    /// animator, and schedules OneTimeTrue in half a second by method name, so renaming that method
    /// breaks this call.
    /// </summary>
    private void IncSpeed(float speed)
    {
        MoveSpeed = Mathf.Clamp(MoveSpeed + speed, 1, 4);
        multiplier = MoveSpeed;
        _animator.SetFloat("Move", MoveSpeed);
        Invoke("OneTimeTrue", .5f);
    }
    private void OneTimeTrue()
    {
        Onetime = true;
    }
    private void Jump()
    {
        // Returns early until both components exist.
        if (_animator == null || _rigidbody == null)
        {
            return;
        }
        if (Onetime)
        {
            // Integer range 0..4: values 1 and 2 add a sideways push right or left, so each side
            // has a one-in-five chance; other values jump straight.
            var side = UnityEngine.Random.Range(0, 5);
            if (side == 1)
            {
                _rigidbody.AddForce(transform.right * Speed * 12 * Time.deltaTime);
            }
            if (side == 2)
            {
                _rigidbody.AddForce(-transform.right * Speed * 12 * Time.deltaTime);
            }
            Onetime = false;
            JumpCheck = true;
            // The upward impulse is Speed/2.2 times the multiplier, scaled by the step time.
            _rigidbody.AddForce(transform.up * Time.deltaTime * (Speed / 2.2f) * multiplier, ForceMode.Impulse);
            _animator.SetTrigger("Jump");
            _animator.SetFloat("Jump Float", UnityEngine.Random.Range(1, 9));
            _animator.SetBool("On Air", true);
        }
    }
    /// <summary>
    /// True when the name starts with any ClimbObjects entry, ignoring case under the current
    /// culture; e.g. 'grilling_03' or 'BUILDING7' match.
    /// </summary>
    private bool NameContains(string start, Transform transform)
    {
        for(int i = 0; i < ClimbObjects.Length; i++)
        {
            if (transform.name.StartsWith(ClimbObjects[i], System.StringComparison.CurrentCultureIgnoreCase))
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Case-insensitive prefix test against the single given prefix.
    /// </summary>
    private bool NameContain(string start, Transform transform)
    {
        if (transform.name.StartsWith(start, System.StringComparison.CurrentCultureIgnoreCase))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Leaving a grilling object forces the gate open, adds a forward impulse of half Speed and
    /// jumps.
    /// </summary>
    private void OnCollisionExit(Collision col)
    {
        if (NameContain("grilling", col.transform))
        {
            Onetime = true;
            _rigidbody.AddForce(transform.forward * (Speed/2) * Time.deltaTime, ForceMode.Impulse);
            Jump();
        }
    }
    private void OnTriggerEnter(Collider col)
    {
        // Billboard triggers speed the enemy up once per open gate.
        if (Onetime && col.gameObject.name == "billboard_mesh")
        {
            Onetime = false;
            Debug.Log(col.transform.parent.gameObject.name);
            IncSpeed(0.05f);
        }
        // Layer 14 counts a lost position and removes only this script, so the body stays but no
        // longer steers.
        if (col.gameObject.layer == 14)
        {
            GameManager.PositionsLost += 1;
            Destroy(GetComponent<Enemy>());
        }
    }
    /// <summary>
    /// Finds the nearest spawn: distances are sorted, then the smallest is located in the unsorted
    /// copy, whose index matches the child order. E.g. distances 5, 2, 9 give index 1, the second
    /// child; ties pick the earlier child. Needs a 'Spawns' object with at least one child.
    /// </summary>
    private void FogCollide()
    {
        distance.Clear();
        Tempdistance.Clear();
        SpawnPositions.Clear();
        GameObject Spawns = GameObject.Find("Spawns");
        for (var i = 0; i < Spawns.transform.childCount; i++)
        {
            SpawnPositions.Add(Spawns.transform.GetChild(i).gameObject);
        }
        for (int i = 0; i < SpawnPositions.Count; i++)
        {
            distance.Add(Vector3.Distance(transform.position, SpawnPositions[i].transform.position));
            Tempdistance.Add(distance[i]);
        }

        distance.Sort();
        var j = Tempdistance.IndexOf(distance[0]);
        transform.position = SpawnPositions[j].transform.position;
    }
}
