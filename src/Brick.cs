/*
 * A breakable brick. The first hit from a Player or Tip collider plays a random bonk sound and
 * tints the brick red. Half a second later its rigidbody becomes non-kinematic, so physics takes
 * over.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Brick : MonoBehaviour
{
    private Rigidbody rBody;
    public float explosionForce = 10.0f;

     public AudioClip[] bonks;
    private AudioSource source;
    bool touched;


    void Start()
    {
        source = GetComponent<AudioSource>();
        touched = false;

        rBody = GetComponent<Rigidbody>();
    }

    void PlayBonk()
    {
        int sound = Random.Range(0, bonks.Length);

        source.PlayOneShot(bonks[sound]);
    }


    IEnumerator DeactivateBrick()
    {
        // Set before the first yield, which StartCoroutine runs immediately, so any further hits
        // in the same or later frames are ignored.
        touched = true;
        Renderer rend = GetComponent<Renderer>();
        rend.material.color = new Color(1, 0, 0, 0.5f);
        rend.material.SetColor("_EmissionColor", new Color(1, 0, 0, 0.5f));

        yield return new WaitForSeconds(0.5f);
        GetComponent<Rigidbody>().isKinematic = false;

    }

    void OnCollisionEnter(Collision col)
    {
 
 
        

        if (col.collider.CompareTag("Player") || col.collider.CompareTag("Tip"))
        {
            
            if (!touched)
            {
              
                PlayBonk();
                StartCoroutine(DeactivateBrick());
            }
        }
    }
    

}
