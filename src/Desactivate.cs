/*
 * Deactivates its GameObject after the given number of seconds, using a coroutine on this
 * component.
 */
using UnityEngine;
using System.Collections;

public class Desactivate : MonoBehaviour {

	public void DesactivateAfter( int sec )
	{
		StartCoroutine( _DesactivateAfter(sec) );
	}

	IEnumerator _DesactivateAfter( int sec )
	{
		yield return new WaitForSeconds( sec );
		this.gameObject.SetActive( false );
	}
}
