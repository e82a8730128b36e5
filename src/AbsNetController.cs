/*
 * Abstract controller that keeps a GameConnection for subclasses to set and requires a NetError
 * handler.
 */
using UnityEngine;

public abstract class AbsNetController : AbsController
{
	protected GameConnection iConnection;

	public abstract void NetError(string aErrorMessage);
	
	public GameConnection Connection(){
		return iConnection;
	}

	protected AbsNetController(){

	}
	
	void Start(){
	}
	
	void Update () {
		
	}
}
