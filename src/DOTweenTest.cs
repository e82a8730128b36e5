/*
 * On start, moves the object to local (100,1,1) over two seconds with bounce easing, logging on
 * completion; startTween refills the sprite.
 */
using UnityEngine;
using DG.Tweening;

public class DoTweenTest : MonoBehaviour {
	private int data; 
	public UISprite sprite;
	void Start () { 
		transform.DOLocalMove(new Vector3(100,1,1),2f).SetEase(Ease.InOutBounce).OnComplete(MoveOk);
		// The getter and setter lambdas let DOTween step the private int to 100 over one second.
		DOTween.To(()=>data, (x)=>data = x, 100, 1);
	}
	
	void MoveOk () { 
		CLogger.Log("MoveOk===>", null);
	}
	public void startTween(){ 
		sprite.fillAmount = 1f;
	}
	void Update () {
	
	}
}
