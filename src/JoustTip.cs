/*
 * Pushes another Player-tagged object away from the lance tip when it enters the tip's trigger
 * while the owning player is boosting.
 */
using UnityEngine;

public class JoustTip : MonoBehaviour
{

    GameObject parent;

	void Start ()
    {
        parent = transform.parent.gameObject;
        // Keeps the tip from colliding with its own parent.
        Physics.IgnoreCollision(GetComponent<Collider>(), parent.GetComponent<Collider>());
	}

    private void OnTriggerEnter(Collider other)
    {
        if(parent.GetComponent<PlayerController>().IsBoosting() && other.gameObject != parent && other.gameObject.CompareTag("Player"))
        {
            Vector3 dir = other.transform.position - transform.position;
            other.GetComponent<Rigidbody>().AddForceAtPosition(dir.normalized * 500.0f, transform.position);

        }
    }
}
