using UnityEngine;

/// <summary>
/// The player's ball. It waits above the tiles until the first touch, follows the finger across,
/// bounces on raised tiles and falls through a sunk one to the ground. The first fall in a game
/// prompts a revive; the one after a revive ends the game.
/// </summary>
[RequireComponent(typeof(Rigidbody2D))]
public class Ball : MonoBehaviour {

	public float bounceSpeed;
	public float gravityScale;

	private enum BallState{
		Waiting,
		Playing,
		Stopped
	}
	private BallState m_eCurrentState;

	private Rigidbody2D _body;
	private Vector3 startPos;
	private bool canRevive;

	void OnEnable () {
		GameEventManager.GameInit += Initialize;
		GameEventManager.GameRevived += Revived;
	}

	void OnDisable () {
		GameEventManager.GameInit -= Initialize;
		GameEventManager.GameRevived -= Revived;
	}

	void Start () {
		_body = GetComponent<Rigidbody2D>();
		startPos = transform.position;
		Initialize();
	}

	void Update () {
		if(!Input.GetMouseButton(0) || m_eCurrentState == BallState.Stopped){
			return;
		}
		if(m_eCurrentState == BallState.Waiting){
			if(!Input.GetMouseButtonDown(0)){
				return;
			}
			// The tutorial sinks a tile on the other side of the first touch.
			GameEventManager.TriggerGameStart(Input.mousePosition.x < Screen.width / 2f);
			Fall();
		}
		Vector3 touchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		transform.position = new Vector3(touchPos.x, transform.position.y, transform.position.z);
	}

	void OnCollisionEnter2D (Collision2D collision) {
		if(m_eCurrentState != BallState.Playing){
			return;
		}
		// Landing on two tiles at once is one bounce: the first sends the ball up.
		if(collision.gameObject.CompareTag(Constants.TAG_PLATFORM) && _body.velocity.y <= 0){
			_body.velocity = new Vector2(0, bounceSpeed);
			GameEventManager.TriggerTileCollision();
		}
		else if(collision.gameObject.CompareTag(Constants.TAG_GAME_OVER)){
			Stop(BallState.Stopped);
			if(canRevive){
				canRevive = false;
				GameEventManager.TriggerPromtRevive();
			}
			else{
				GameEventManager.TriggerGameOver();
			}
		}
	}

	void OnTriggerEnter2D (Collider2D other) {
		if(m_eCurrentState == BallState.Playing && other.CompareTag(Constants.TAG_NOTES)){
			other.gameObject.SetActive(false);
			GameEventManager.TriggerNoteCollection();
		}
	}

	void Stop (BallState state) {
		m_eCurrentState = state;
		_body.velocity = Vector2.zero;
		_body.gravityScale = 0;
	}

	void Fall () {
		m_eCurrentState = BallState.Playing;
		_body.gravityScale = gravityScale;
	}

	#region GameManager events

	void Initialize () {
		canRevive = true;
		transform.position = startPos;
		Stop(BallState.Waiting);
	}

	void Revived () {
		transform.position = new Vector3(transform.position.x, startPos.y, startPos.z);
		Fall();
	}

	#endregion
}
