/*
 * A pooled floating score label. SetScore places it at a world or screen point, keeps it inside
 * the HUD and replays its tweens; FinishAnimation hides it and returns the object to ObjectPool.
 */
using UnityEngine;

public class PointsBubble : MonoBehaviour {

	public UILabel Points;
	
	private Vector3 _sourcePosition = new Vector3( 0, 0, 0);
	
	// Use this for initialization
	void Awake () {
		Points.enabled = false;
	}
	
	void Start() {
		
	}
	
	public void SetScore(string text, int score, Vector2 newPosition, bool screenSpace = false) {
		// A zero or negative score only hides the label, leaving its position and tweens
		// unchanged.
		if(score <= 0) {
			Points.enabled = false;
			return;
		}
		
		if(UIController.GetInstance() != null) {
			transform.parent = UIController.GetInstance().RootPanel.transform;
		}
		
		Points.enabled = true;
		if(text != null && text.Length > 0) {
			// The score gets group separators, for example 12345 becomes "12,345" in an English
			// culture, below an optional caption line.
			Points.text = text + "\n" + score.ToString("n0");
		} else {
			Points.text = score.ToString("n0");
		}
		
		_sourcePosition = newPosition;
		if(screenSpace) {
			transform.position = _sourcePosition;
		} else {
			transform.position = UIController.GetInstance().TransformGameWorldPositionToUIScreenPosition(_sourcePosition);
		}
		
		if(UIController.GetInstance() != null) {
			UIWidget panel = UIController.GetInstance().HUD.GetComponent<UIWidget>();
			
			float halfScreenX = panel.width * 0.5f;
			float halfScreenY = panel.height * 0.5f;
			
			// The margin is two thirds of the label size. Example: a 1000-wide panel gives a bound
			// of 500 and a 150-wide label gives a margin of 100, so x 450 (right edge 550) becomes
			// 400.
			float halfLabelW = Points.width / 1.5f;
			float halfLabelH = Points.height / 1.5f;
			
			float left = (transform.localPosition.x - halfLabelW);
			float right = (transform.localPosition.x + halfLabelW);
			float top = (transform.localPosition.y + halfLabelH);
			
			
			// Left, right and top are checked separately; the bottom edge is not clamped.
			if( left < -halfScreenX ) {
				Vector3 v = transform.localPosition;
				v.x = -halfScreenX + halfLabelW;
				transform.localPosition = v;
			} if ( right > halfScreenX ) {
				Vector3 v = transform.localPosition;
				v.x = halfScreenX - halfLabelW;
				transform.localPosition = v;
			} if ( top > halfScreenY ) {
				Vector3 v = transform.localPosition;
				v.y = halfScreenY - halfLabelH;
				transform.localPosition = v;
			}
		}
		
		transform.localScale = Vector3.one;
		
		// Each child tween restarts from its start, so a reused bubble animates again.
		UITweener[] tweens = GetComponentsInChildren<UITweener>();
		for(int i = 0; i < tweens.GetLength(0); ++i) {
			tweens[i].ResetToBeginning();
			tweens[i].PlayForward();
		}
	}
	
	public void FinishAnimation() {
		Points.enabled = false;
		if(ObjectPool.GetInstance() != null) {
			ObjectPool.GetInstance().PoolObject(this.gameObject);
		}
	}
}
