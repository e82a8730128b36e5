/*
 * Notice row that waits for its picture. UI_Notice's pictureData is keyed by the row's sibling
 * index, and a coroutine spins a loading icon until that entry exists and reports its download
 * complete.
 */
using UnityEngine;
using System.Collections;

public class Button_Notice : MonoBehaviour {
	public UILabel		Title;
	public UITexture	texture;
	public UILabel		Contents;
	public UILabel		TimeInfo;
	public GameObject	loadingIcon;
	
	private int			Index;
	
	void Start () {
		// The row's place in the notice list is its notice's index.
		Index = transform.GetSiblingIndex();
		StartCoroutine(GetFriendPicture());
	}
	
	void Update () {
	
	}
	
	IEnumerator GetFriendPicture() {
		loadingIcon.SetActive(true);
		Transform tr = loadingIcon.transform;
		// ContainsKey is tested first, so the indexer is reached only for a key that exists;
		// meanwhile the icon turns 20 degrees per second.
		while(MonoSingleton<UI_Notice>.instance.pictureData.ContainsKey(Index) == false || MonoSingleton<UI_Notice>.instance.pictureData[Index].IsDownLoadedComplete == false) {
			tr.Rotate(0.0f, 0.0f, Time.deltaTime * 20.0f);
			yield return null;
		}
		loadingIcon.SetActive(false);
		texture.mainTexture = MonoSingleton<UI_Notice>.instance.pictureData[Index].picture;
	}
}
