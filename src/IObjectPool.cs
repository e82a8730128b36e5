using UnityEngine;

/// <summary>
/// A pool of Actors (ObjectPool&lt;T&gt; is the one kind). Spawning takes a free actor, places it
/// and calls OnPlace; ReturnObject takes one back. U must be the pool's actor type or derive
/// from it.
/// </summary>
public interface IObjectPool
{
	U SpawnObject<U>(Transform refTransform) where U : Actor;
	U SpawnObject<U>(Vector3 vPos, Quaternion qtRotate) where U : Actor;
	U SpawnObject<U>(Vector3 vPos) where U : Actor;
	U SpawnObject2D<U>(Transform target, Vector3 vPos) where U : Actor;
	void ReturnObject(Actor actor);
}
