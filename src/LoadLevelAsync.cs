/*
 * Loads a named scene asynchronously in a coroutine started by LoadLevel, then calls the stored
 * callback, if one was given, when loading finishes.
 */
using UnityEngine;
using System.Collections;

public class LoadLevelAsync : MonoBehaviour {
	private LoadLevelCallback callback;
	private string m_strLevel;
	public void LoadLevel(LoadLevelCallback callback,string strName){
        m_strLevel = strName;
		this.callback = callback;
		StartCoroutine(Load());
	}
	IEnumerator Load() {
		AsyncOperation async = Application.LoadLevelAsync (m_strLevel);
		yield return async;
		if (callback != null)
        {
		callback();
		}
	} 
}
