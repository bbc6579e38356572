/*
 * A projectile that kills any Enemy it touches: it plays the enemy's die clip, knocks the enemy up
 * and right, and awards 20 points. It also turns both colliders into triggers, freezes itself as
 * kinematic, and parents itself and a blood fountain to the enemy's "Curve" child so both ride
 * with the body.
 */
using UnityEngine;

public class SpearBehaviour : MonoBehaviour {
    public GameObject bloodFountainPrefab;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    void OnCollisionStay(Collision collision)
    {
        GameObject other = collision.gameObject;

        if (other.tag == "Enemy")
        {
            other.animation.Play("die", PlayMode.StopAll);
            GameObject.Find("hit").audio.Play();
            other.collider.isTrigger = true;
            other.rigidbody.velocity = Vector3.zero;
            other.rigidbody.AddForce(Vector3.up * 350);
            other.rigidbody.AddForce(Vector3.right * 150);
            collider.isTrigger = true;
            rigidbody.isKinematic = true;
            transform.parent = other.transform.Find("Curve");
            GameObject bFountain = (GameObject)Instantiate(bloodFountainPrefab, collision.contacts[0].point, new Quaternion(0, -1, 0, 0));
            bFountain.transform.parent = other.transform.Find("Curve");
            bFountain.transform.rotation = new Quaternion(0, 1, 0, -1.5707964F);
            PointsContainerBehaviour.Points += 20;
        }
    }    
}
