/*
 * Moves one piano tile between its start height and a fixed lower height, using a small state
 * machine. MoveTileDown and MoveTileUp set a moving state, and that state starts a MoveTo
 * animation through AnimationManager. When AnimCallback reports the animation complete, the tile
 * settles into MovedDown or MovedUp. Each departure or arrival removes or adds the tile's index in
 * PianoTilesManager's static upTiles and downTiles lists, which the manager reads to choose the
 * next moves.
 */
using UnityEngine;

public class PianoTile : MonoBehaviour ,IAnimationDelegate{

	private MoveTo moveToInitialPos;
	/// <summary>
	/// World Y that the tile slides down to; the down position keeps the start x and z.
	/// </summary>
	private const float downY= -5.65f;
	public float tileSpeed;
	private MoveTo moveToBottom;
	public int tileIndex;
	
	private enum TileState{
		Idle,
		MovingDown,
		MovedDown,
		MovingUp,
		MovedUp,
		Dead
	}
	private TileState m_eCurrentState;
	private TileState m_ePrevState;
	
	private Vector3 initialPos;
	private Vector3 downPos;
	
	private string downAnimID;
	private string upAnimID;

	void OnEnable () {
		 GameEventManager.GameInit+=Initialize;
		 GameEventManager.GameStart+=GameStarted;
		 GameEventManager.GameRevived+=Initialize;
		 GameEventManager.GameOver+=GameCompleted;
	}
	void OnDisable () {
		 GameEventManager.GameInit-=Initialize;
		 GameEventManager.GameStart-=GameStarted;
		 GameEventManager.GameRevived-=Initialize;
		 GameEventManager.GameOver-=GameCompleted;
	}
	void Start () {
	
		 SetState(TileState.Idle);
		initialPos = transform.position;
		downPos = new Vector3(initialPos.x,downY,initialPos.z);

		moveToBottom = AnimationManager.MoveTo(gameObject, downPos, tileSpeed, 1);
		moveToInitialPos = AnimationManager.MoveTo(gameObject, initialPos, tileSpeed, 1);
		
		// The ids carry the tile index so AnimCallback can tell this tile's two animations apart:
		// tile 3 uses "Down3" and "Up3".
		downAnimID = "Down"+tileIndex;
		upAnimID = "Up"+tileIndex;
	}
	
	/// <summary>
	/// The manager calls this after it lays the tiles out, so the down and up targets follow the
	/// new layout rather than the position captured in Start.
	/// </summary>
	public void SetUp(){
		initialPos = transform.position;
		downPos = new Vector3(initialPos.x,downY,initialPos.z);

		moveToBottom = AnimationManager.MoveTo(gameObject, downPos, tileSpeed, 1);	
		moveToInitialPos = AnimationManager.MoveTo(gameObject, initialPos, tileSpeed, 1);
	}
	
	void OnDestroy(){
		
		RemoveAnims();
		
	}
	void Init () {
		
		SetState(TileState.Idle);
		transform.position=initialPos;
	}
	
	private void SetState(TileState newState){
		// StateChange runs only on a real change, so a repeated request does not replay an
		// animation or add the index to a list twice.
		if(m_eCurrentState!=newState){
			m_ePrevState= m_eCurrentState;
			m_eCurrentState = newState;
			StateChange();
		}
	}
	private void StateChange(){
		switch(m_eCurrentState){
			case TileState.Idle:{
				break;
			}
			case TileState.MovingDown:{
				// The index leaves upTiles when the move starts and joins downTiles only when the
				// animation completes, so a moving tile is in neither list.
				PianoTilesManager.upTiles.Remove(tileIndex);
				AnimationManager.Play(moveToBottom, this,0, downAnimID);
				break;
			}
			case TileState.MovedDown:{
				PianoTilesManager.downTiles.Add(tileIndex);
				break;
			}
			case TileState.MovingUp:{
				PianoTilesManager.downTiles.Remove(tileIndex);
				AnimationManager.Play(moveToInitialPos, this,0, upAnimID);
				break;
			}
			case TileState.MovedUp:{
				PianoTilesManager.upTiles.Add(tileIndex);
				break;
			}
			
			case TileState.Dead:{
				break;
			}
		}
	}
	
	

	#region Tile moving overwRite
	public void MoveTileDown(){
		// A request is ignored when the tile is already moving, already down or Dead.
		if(m_eCurrentState==TileState.Idle || m_eCurrentState==TileState.MovedUp){
			SetState(TileState.MovingDown);
			
		}
		
	}
	
	public void MoveTileUp(){
		SetState(TileState.MovingUp);
		
	}
	#endregion
	
	public void RemoveAnims () {
		AnimationManager.RemoveAllAnims(gameObject);
	}
	
	public void AnimCallback (string animId, AnimState animState, object data = null) {
		if(animState== AnimState.Complete){
			// The animId passed to AnimationManager.Play is matched here to decide which resting
			// state the tile enters.
			if(animId == downAnimID)SetState(TileState.MovedDown);
			if(animId == upAnimID)SetState(TileState.MovedUp);
		}
		if(animState== AnimState.Cancel){
			
			
		}
		
	}
	#region GameManager events
	
	void Initialize () {
		Init();
	}
	void GameStarted (bool isLeft) {
		
	
		
	}
	void GameCompleted () {
		SetState(TileState.Dead);
	}
	
	#endregion

}
