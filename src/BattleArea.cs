/*
 * Eliminates any Player-tagged object that leaves this trigger volume: it is marked dead, its
 * rigidbody is freed so it tumbles under gravity, GameManager is told it is out, and it is then
 * destroyed.
 */
using UnityEngine;

public class BattleArea : MonoBehaviour
{
    public GameObject gameManObject;
    private GameManager gameMan;
 
    void Start()
    {
        gameMan = gameManObject.GetComponent<GameManager>(); 
    }


    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
             
            if(other.GetComponent<PlayerController>())
            {
                other.GetComponent<PlayerController>().Dead();
            }

            other.attachedRigidbody.drag = 0.0f;
            other.attachedRigidbody.angularDrag = 0.0f;
            other.attachedRigidbody.constraints = RigidbodyConstraints.None;
            other.attachedRigidbody.useGravity = true;

            gameMan.RemoveActivePlayer(other.gameObject);
            // The object stays in the scene, falling, for 1.75 seconds before it is destroyed.
            Destroy(other.gameObject, 1.75f);
        }

    }
}
