/*
 * Runs the player character: it holds a minimum forward speed, charges jumps while touching
 * something, plays the optional attack and aim moves, and handles death, lives, game over and
 * scene restart. The collision callbacks set onplatform, which Update reads before it allows a
 * jump. Aiming lowers gameRateTo, and Update then eases Time.timeScale and the pitch of the named
 * sounds toward that target.
 */
using UnityEngine;

public class PlayerBehaviour : MonoBehaviour {

	public float speed;
	public GameObject bulletPrefab;
	public GameObject bloodFountainPrefab;
	
	public GameObject gameOverPrefab;

	private bool  alive;
	private bool onplatform;
	private bool shooting;
	/// <summary>
	/// Target for Time.timeScale: 1 in normal play and 0.5 while aiming.
	/// </summary>
	private float gameRateTo;
	/// <summary>
	/// Charge grows by powerMul per second while Jump is held, gets initPower added at launch and
	/// is capped at maxPower. Holding for 0.1 s gives 150 + 150 = 300 force. Holding for about 0.27
	/// s pushes the charge past 400, which launches the jump at 400 with no need to release.
	/// </summary>
	private float jumpPower;
	private float maxPower;
	private float initPower;
	private float powerMul;
	private float angleZ;
	private float angleZto;
	
	// Use this for initialization
	void Start () {
		gameRateTo = 1.0f;
		jumpPower = 0.0f;
		maxPower = 400.0f;
		initPower = 150.0f;
		powerMul = 1500.0f;
		alive = true;
		onplatform = false;
		shooting = false;
		angleZ = angleZto = 0.0f;
		animation["walk"].speed = 0.3f;
		animation["jump"].speed = 0.2f;
		animation["die"].speed = 0.1f;
		// The attack and aim clips are optional, and each feature that uses them checks for the
		// clip first.
		if(animation["attack"] != null) {
			animation["attack"].speed = 0.2f;
		}
		if(animation["aim"] != null) {
			animation["aim"].speed = 0.5f;
		}
	}
	
	void OnCollisionStay(Collision collision)
	{
		GameObject other = collision.gameObject;

		// An Enemy touched while the attack clip plays dies, is thrown up and right, and gives 20
		// points; touching one at any other time kills the player.
		if(other.tag == "Enemy"){
			if(animation.IsPlaying("attack")) {
				other.animation.Play("die", PlayMode.StopAll);
				GameObject.Find("hit").audio.Play();
				other.collider.isTrigger = true;
				other.rigidbody.velocity = Vector3.zero;
				other.rigidbody.AddForce(Vector3.up * 350);
				other.rigidbody.AddForce(Vector3.right * 150);
                Vector3 pos = collision.contacts[0].point;
                pos.y += 0.7f;
                GameObject bFountain = (GameObject)Instantiate(bloodFountainPrefab, pos, new Quaternion(0,-1, 0, 0));
                // The fountain is parented to the enemy's "Curve" child so it moves with the
                // falling body.
                bFountain.transform.parent = other.transform.Find("Curve");
                bFountain.transform.rotation = new Quaternion(0, 1, 0, -1.5707964F);
				PointsContainerBehaviour.Points += 20;
			} else {
				triggerDying();
			}
			
		} else {
			// Any non-Bullet contact whose normal has y at or below 0.25 is treated as a side or
			// underside hit and is fatal; a floor normal has y close to 1.
			if(other.tag != "Bullet") {
                foreach (ContactPoint contact in collision.contacts) {
                    if (contact.normal.y <= 0.25f) {
                        triggerDying();
                        break;
                    }
                }
			}
		}
		// This runs for every collision, including enemies, so touching anything counts as being
		// on a platform.
		angleZto = collision.transform.rotation.eulerAngles.z;
		onplatform = true;
	}
	
	void triggerDying() {
		// Guards against repeated collisions after death taking more lives.
		if(!alive) return;
        PointsContainerBehaviour.Lives -= 1;

        // At zero lives a game-over popup is centred on the main camera, and it loads TitleScreen
        // when its fade ends.
        if (PointsContainerBehaviour.Lives <= 0)
        {
            GameObject go = (GameObject)Instantiate(gameOverPrefab);
            fgSpriteTextMesh txtMesh = go.GetComponent<fgSpriteTextMesh>();
            PopupTextBehaviour popup = go.GetComponent<PopupTextBehaviour>();
            popup.sceneTo = "TitleScreen";
            go.transform.position = new Vector3(0, 0, -2);
            txtMesh.SpriteCamera = Camera.mainCamera;
            txtMesh.CameraXAlign = fgSpriteBase.XAlign.Center;
            txtMesh.CameraYAlign = fgSpriteBase.YAlign.Middle;
        }

        animation.Play("die", PlayMode.StopAll);
		alive = false;
		GameObject.Find("hit").audio.Play();
		// The player's collider becomes a trigger, so the body falls out of the level and reaches
		// the y < -5 check in FixedUpdate.
		collider.isTrigger = true;
		rigidbody.velocity = Vector3.zero;
		rigidbody.AddForce(Vector3.up * 550);
		rigidbody.AddForce(Vector3.left * 150);
		angleZ = angleZto = 0.0f;
	}
	
	void OnCollisionExit()
	{
		// This fires when any contact ends, so leaving one of several touched objects already
		// clears the flag.
		onplatform = false;
        angleZto = 0.0f;
	}
	
	void FixedUpdate() {
		if(alive) {
			Vector3 v = rigidbody.velocity;
			// Mathf.Max keeps horizontal speed at or above speed, but never slows a faster body.
			rigidbody.velocity = new Vector3(Mathf.Max(speed, v.x), v.y, v.z);
		}
		// Falling into a pit kills a live player. Once dead, the player reloads the current scene
		// if lives remain; at zero lives the game-over popup changes the scene instead.
		if(transform.position.y < -5.0f)
		{
			if(alive)
			{
				triggerDying();
			} else {
                
                if (PointsContainerBehaviour.Lives > 0) {
                    Application.LoadLevel(Application.loadedLevelName);
                }
            }
		}
	}
	
    // Update is called once per frame
    void Update () {
		if(alive)
		{
			if(onplatform) 
			{
				if(Input.GetButton("Jump")) {
					jumpPower += Time.deltaTime * powerMul;
				}
				if(Input.GetButtonUp("Jump") || jumpPower > maxPower) {
					jumpPower += initPower;
					if(jumpPower > maxPower) {
						jumpPower = maxPower;
					}
					rigidbody.AddForce(0, jumpPower, 0);
					jumpPower = 0.0f;
					GameObject.Find("jump").audio.Play();
					animation.Stop();
					animation.Play("jump", PlayMode.StopAll);
				}
			} else {
				// The charge resets while airborne, so holding Jump in mid-air builds nothing.
				jumpPower = 0.0f;
			}
			if(animation["attack"] != null && Input.GetButtonDown("Fire1") && alive && !animation.IsPlaying("attack")) {
				animation.Stop();
				animation.Play("attack", PlayMode.StopAll);
			}
			
			if(animation["aim"] != null) {
				// A mouse press starts aiming and slows time. The shot fires only once the aim
				// clip has finished, even if the button was released earlier.
				if(Input.GetMouseButtonDown(0) && !animation.IsPlaying("aim") && !shooting) {
					gameRateTo = 0.5f;
					animation.Play("aim", PlayMode.StopAll);
					shooting = true;
				} else {
					if(Input.GetMouseButtonUp(0) || !animation.IsPlaying("aim")) {
						gameRateTo = 1.0f;
						if(shooting && !animation.IsPlaying("aim")) {
							shooting = false;
							GameObject ptr = GameObject.Find("Pointer");
							Vector3 direction = ptr.transform.position - this.transform.position;
							direction.z = 0;
							direction.Normalize();
							// The bullet spawns 1.5 units along the flat direction toward Pointer
							// and 0.5 units up, then gets pushed with force 500.
							GameObject bullet = (GameObject) Instantiate(bulletPrefab, this.transform.position + direction * 1.5f + Vector3.up* 0.5f, new Quaternion(direction.x, direction.y, direction.z, 0));
							bullet.rigidbody.AddForce(direction * 500);
							GameObject.Find("shoot").audio.Play();
						}
					}
				}
			}
			
			// Walk is the default loop whenever no other clip is playing.
			if(!animation.IsPlaying("walk")
			 && !animation.IsPlaying("attack")
			 && !animation.IsPlaying("jump")
			 && !animation.IsPlaying("aim"))
			{
				animation.Play("walk", PlayMode.StopAll);
			}
		} else {
			gameRateTo = 1.0f;
		}
		
		if(Time.timeScale != gameRateTo)
		{
			GameObject.Find("Pointer").renderer.material.color = new Color(1, 1, 1, 1-Time.timeScale);
			// The time scale moves 0.05 per frame, so going from 1 to 0.5 takes 10 frames. Pointer
			// alpha follows 1 - timeScale, so the pointer shows as time slows.
			Time.timeScale = Mathf.MoveTowards(Time.timeScale, gameRateTo, 0.05f);
			GameObject.Find("hit").audio.pitch = Time.timeScale;
			GameObject.Find("bgm").audio.pitch = Time.timeScale;
			GameObject.Find("jump").audio.pitch = Time.timeScale;
			GameObject.Find("shoot").audio.pitch = Time.timeScale;
		}
	}
}
