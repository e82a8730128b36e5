/*
 * Extension helpers. One finds a child transform and returns null after logging any exception. The
 * other is a coroutine that plays an animation clip either normally or advanced by real time,
 * apart from the time scale.
 */
using UnityEngine;
using System.Collections;

public static class UnityClassExtension {

	public static Transform FindChildSafe( this Transform transform, string gameObjName )
	{
		Transform r = null;
		
		try
		{
			r = transform.FindChild( gameObjName );
		}
		catch( System.Exception e )
		{
			CLogger.Log( "e = " + e.Message );
			return null;
		}

		return r;
	}

	/// <summary>
	/// Being an iterator, it runs only when enumerated, for example by StartCoroutine.
	/// </summary>
	public static IEnumerator Play( this Animation animation, string clipName, bool useTimeScale )
	{
		if( !useTimeScale )
		{
			AnimationState _currState = animation[ clipName ];
			bool isPlaying = true;
			float _progressTime = 0.0f;
			float _timeAtLastFrame = 0.0f;
			float _timeAtCurrentFrame = 0.0f;
			float deltaTime = 0.0f;
			
			animation.Play( clipName );
			
			_timeAtLastFrame = Time.realtimeSinceStartup;
			
			while( isPlaying ) 
			{
				
				_timeAtCurrentFrame = Time.realtimeSinceStartup;
				deltaTime = _timeAtCurrentFrame - _timeAtLastFrame;
				
				_timeAtLastFrame = _timeAtCurrentFrame;
				
				//Progress clip time
				_progressTime += deltaTime;    
				// Normalized time is elapsed real seconds over clip length, e.g. 0.5 s into a 2 s
				// clip gives 0.25. Sample then applies that pose.
				_currState.normalizedTime = _progressTime / _currState.length;
				animation.Sample();
				
				if( _progressTime >= _currState.length ) 
				{
					// A clip that does not loop ends once elapsed time reaches its length. A
					// looping clip starts again from zero.
					if( _currState.wrapMode != WrapMode.Loop ) 
					{
						isPlaying = false;
					}
					else 
					{
						_progressTime = 0.0f;
					}
				}

				yield return new WaitForEndOfFrame();
			}

			yield return null;
		}
		else
		{
			// When the time scale is used, the clip just starts normally and the coroutine ends at
			// once.
			animation.Play( clipName );
		}
	}
}
