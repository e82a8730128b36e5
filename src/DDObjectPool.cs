/*
 * Keeps a growable set of instances of one prefab for a single object type, so placements reuse
 * inactive copies instead of instantiating each time. The type-only constructor reads the prefab
 * path and starting size from the ObjectPoolSize table, while the other constructor takes them
 * directly. Every instance is created inactive under the spawner's transform. PlaceObject hands
 * out the first inactive one and adds a new instance when all are in use, and Close destroys them
 * all.
 */
using UnityEngine;
using System.Collections.Generic;

public class DDObjectPool 
{
	/// <summary>
	/// Counts instances created over the pool's life; Close does not lower it.
	/// </summary>
	int m_iPoolSize;
	
	string m_strPrefabsPath = string.Empty;
	UnityEngine.Object m_TargetPrefab;

	int m_iDefaultPoolSize = 1;
	
	List<DDObject> m_ObjectList = new List<DDObject>();
	
	DDOBJECT_TYPE__ m_ObjectType = DDOBJECT_TYPE__.OBJECT_MAX_;
	
	Transform m_SpawnerTransform;
	
	bool m_bDontWritePoolSize = false;
	
	public DDObjectPool(){}
	
	public DDObjectPool( DDOBJECT_TYPE__ type )
	{
		m_ObjectType = type;
		
		GetPoolData();
		m_TargetPrefab = DDAssetBundle.Load( m_strPrefabsPath );
		
		m_SpawnerTransform = DDObjectSpawner.GetSpawner().transform;

		for( int i=0; i<m_iDefaultPoolSize; ++i )
		{
			_CreateDDObject();
		}
	}
	
	public DDObjectPool( DDOBJECT_TYPE__ type, string strPrefabsPath, int iPoolSize )
	{
		m_ObjectType = type;
		
		m_strPrefabsPath = strPrefabsPath;
		m_iDefaultPoolSize = iPoolSize;
		
		m_bDontWritePoolSize = true;
		
		m_TargetPrefab = DDAssetBundle.Load( m_strPrefabsPath );
		
		m_SpawnerTransform = DDObjectSpawner.GetSpawner().transform;
		
		for( int i=0; i<m_iDefaultPoolSize; ++i )
		{
			_CreateDDObject();
		}
	}
	
	public void Close()
	{
		// Records how many instances existed before they are destroyed and the list is emptied.
		m_iDefaultPoolSize = m_ObjectList.Count;

		for( int i=0; i<m_ObjectList.Count; ++i )
		{
			if( m_ObjectList[i] == null )
				continue;
			
			Object.Destroy( m_ObjectList[i].gameObject );
		}

		m_TargetPrefab = null;
		
		m_ObjectList.Clear();
		
		if( m_bDontWritePoolSize ) return;
		
		if( m_iDefaultPoolSize == 0 ) return;
	}
	
	private void GetPoolData()
	{
		// The enum member name is the lookup key; single quotes are doubled so it sits inside the
		// SQL string literal.
		string strSQL = m_ObjectType.ToString();
		DBConnection DB = new DBConnection();

		if( Application.isEditor ) 
			DB.LoadDirect("ObjPSize");
		else
			DB.Load("ObjPSize");
		
		SQLiteQuery Q = DB.GetQuary( string.Format("SELECT * FROM ObjectPoolSize WHERE type='{0}'", strSQL.Replace( "'", "''" ) ) );
		
		// With no matching row the path and starting size keep their field defaults.
		if( ! Q.Step() )
		{
			CLogger.LogError( "DDObjectPool::GetPoolData() Data가 없어염. 데이터 이름: " + strSQL );
			
			Q.Close();
			DB.Close();
			return;
		}
		
		m_strPrefabsPath = Q.GetString( "path" );
		m_iDefaultPoolSize = Q.GetInt32( "poolsize" );
		
		Q.Close();
		DB.Close();
	}
	
	private DDObject _CreateDDObject()
	{
		if( m_TargetPrefab == null )
		{
			CLogger.Speak( "CreateDDObject Fail. Target null."+ m_strPrefabsPath);
		}
		
		GameObject TempObj = Object.Instantiate( m_TargetPrefab ) as GameObject;
		
		DDObject TargetObj = TempObj.GetComponent<DDObject>();
		
		TargetObj.InitObject();
		
		TargetObj.gameObject.SetActive( false );
		
		TargetObj.SetPool( m_SpawnerTransform );

		m_ObjectList.Add( TargetObj );
		
		m_iPoolSize++;
		
		return TargetObj;
	}

    public DDObject PlaceObject(Transform refTransform, Vector3 vOffset, VIEWMODE__ deactiveMode)
	{
		DDObject TargetObj = _GetDeactiveObject();
		
		TargetObj.PlaceObj( refTransform, vOffset, deactiveMode );
		
		return TargetObj;
	}
	
	/// <summary>
	/// Scans in creation order, so the earliest inactive instance is reused first; when none is
	/// free the pool grows by exactly one instance.
	/// </summary>
	private DDObject _GetDeactiveObject()
	{
		for( int i=0; i<m_ObjectList.Count; ++i )
		{
			if( ! m_ObjectList[i].gameObject.activeSelf )
			{
				return m_ObjectList[i];
			}
		}
		
		DDObject NewObj = _CreateDDObject();
		return NewObj;
	}
}
