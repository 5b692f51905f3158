/*
 * Steers a computer-controlled combatant by switching at random between chasing another
 * Player-tagged object and driving to a random waypoint, each for a short random time. Start
 * gathers waypoints and players once and PickNewState chooses a mode and time limit; FixedUpdate
 * then turns the body toward the target, pushes it forward and now and then calls FireBoost. The
 * logic runs only while AIEnabled is set, the PlayerController reports control enabled and lastMan
 * is false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AIController : MonoBehaviour
{
    private GameObject player;
    /// <summary>
    /// Set once no other player is left to pick; from then on FixedUpdate does nothing.
    /// </summary>
    private bool lastMan;

    private GameObject trackedPOIGO;



    /// <summary>
    /// Seconds the current mode lasts, drawn between 0.5 and 2.0 and compared with the time elapsed
    /// since trackStartTime.
    /// </summary>
    private float trackDuration;
    private float trackStartTime;


    public float rotateTorque = 10.0f;
    public float moveSpeed = 3.5f;

    private AIController.AIState state;

    /// <summary>
    /// Index into players, or -1 when no player is being chased; trackedPOI stays -1 until
    /// FixedUpdate draws a waypoint.
    /// </summary>
    private int trackedPlayer = -1;
    private int trackedPOI = -1;


    private GameObject[] waypoints;
    private ArrayList players;

    public  bool AIEnabled = true;

    private enum AIState
    {
        TrackingPlayer,
        TrackingPOI
    }
 
    void Start()
    {
        lastMan = false;
        waypoints = GameObject.FindGameObjectsWithTag("Waypoint");
        players = new ArrayList(GameObject.FindGameObjectsWithTag("Player"));


        for (int i = 0; i < players.Count; i++)
        {

            if ((players[i] as GameObject) == this.gameObject)
            {
                // This object's own entry is nulled rather than removed, so indices stay put; if
                // it is later drawn as a target, FixedUpdate finds no object there and removes the
                // entry.
                players[i] = null; 
            }
        }



        trackDuration = 0.0f;
        trackStartTime = Time.time;
        PickNewState();   
    }

    void LastManStanding()
    {
        lastMan = true;
    }

    void PickNewState()
    {
         

        // Integer Range excludes the upper bound, so this is 0 (chase a player) or 1 (go to a
        // waypoint), each about half the time.
        int nextState = UnityEngine.Random.Range(0, 2);
        trackedPlayer = -1;
        trackedPOI = -1;

        if (nextState == 0)
        {
            // Count includes the nulled self entry, so this only hits once every entry has been
            // dropped; state and timer are left unchanged.
            if (players.Count == 0)
            {
                LastManStanding();
                return;       
            }
             
            state = AIController.AIState.TrackingPlayer;
            trackedPlayer = UnityEngine.Random.Range(0, players.Count);
            player = players[trackedPlayer] as GameObject;
        }
        else
        {
            state = AIController.AIState.TrackingPOI;
        }



        trackStartTime = Time.time;
        trackDuration = UnityEngine.Random.Range(0.5f, 2.0f);

    }


    void FixedUpdate()
    {

        if (AIEnabled)
        {

            if (!lastMan && this.GetComponent<PlayerController>().IsControlEnabled())
            {
                if (state == AIController.AIState.TrackingPlayer && trackedPlayer > -1)
                {
                    // A destroyed GameObject converts to false here, so targets that have fallen
                    // out go to the else branch and are dropped from the list.
                    if (players[trackedPlayer] as GameObject)
                    { 

                        if (!(players[trackedPlayer] as GameObject).GetComponent<PlayerController>().IsDead())
                        {
                            Vector3 toTarget = (players[trackedPlayer] as GameObject).transform.position - this.transform.position;
                            toTarget.y = 0.0f;
                            Quaternion rotation = Quaternion.LookRotation(toTarget);
                            // Quaternion.Lerp clamps its factor to 1, so with the default
                            // rotateTorque of 10 the body faces the target at once each step.
                            this.transform.rotation = Quaternion.Lerp(this.transform.rotation, rotation, rotateTorque);
                            this.GetComponent<Rigidbody>().AddRelativeForce(Vector3.forward * moveSpeed);

                            if (Vector3.Distance(this.transform.position, player.transform.position) < 3.0f)
                            {
                                float fireChance = UnityEngine.Random.Range(0.0f, 1.0f);
                                // About a 5 percent chance per physics step while within 3 units.
                                if (fireChance > 0.95f)
                                {
                                    this.GetComponent<PlayerController>().FireBoost();
                                }
                            }

                            if (Time.time - trackStartTime > trackDuration)
                            {
                                PickNewState();
                            }
                        }
                        else
                        {
                            PickNewState();
                        }
                    }
                    else
                    {
                        players.Remove(players[trackedPlayer]);
                        PickNewState();
                    }
                    
                }

                // A separate if, not else: a PickNewState call above may have just switched to
                // waypoint mode, which then runs in the same step.
                if (state == AIController.AIState.TrackingPOI)
                {
                    if (trackedPOI < 0)
                    {
                        trackedPOI = UnityEngine.Random.Range(0, waypoints.Length);
                        trackedPOIGO = waypoints[trackedPOI];
                    }




                    Vector3 toTarget = trackedPOIGO.transform.position - this.transform.position;
                    toTarget.y = 0.0f;
                    Quaternion rotation = Quaternion.LookRotation(toTarget);
                    this.transform.rotation = Quaternion.Lerp(this.transform.rotation, rotation, rotateTorque);
                    this.GetComponent<Rigidbody>().AddRelativeForce(Vector3.forward * moveSpeed);

                    if (Vector3.Distance(this.transform.position, trackedPOIGO.transform.position) > 1.0f)
                    {
                        float fireChance = UnityEngine.Random.Range(0.0f, 1.0f);
                        if (fireChance > 0.995f)
                        {
                            this.GetComponent<PlayerController>().FireBoost();
                        }
                    }

                    // Example: with trackDuration 1.2, the mode is re-picked 1.2 seconds after it
                    // began even if the waypoint was never reached within 0.75 units.
                    if (Vector3.Distance(this.transform.position, trackedPOIGO.transform.position) < 0.75f || Time.time - trackStartTime > trackDuration)
                    {
                        PickNewState();
                    }
                }
            }
        }
    }
}
