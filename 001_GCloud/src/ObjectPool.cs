/*
 * Pools inactive clones of one prefab under a parent object created per pool. That parent sits
 * under a shared host, which either survives scene loads or not. Retrive hands out a free clone or
 * instantiates a new one. Returned clones are deactivated and reparented until the free list
 * reaches size; after that, extra clones are destroyed. With autoRecycle, the pool tracks every
 * clone it hands out and takes them all back in one Recycle() call. Otherwise the caller returns
 * clones one by one.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.Events;

public class ObjectPool{
	public UnityAction<GameObject> OnRetrive;
	public UnityAction<GameObject> OnRecycle;

	private List<GameObject> list = new List<GameObject>();
	private List<GameObject> usingList;
	private GameObject prefab;
	private GameObject mPool;

	private static CoroutineBehaviour mPoolInstance;
	private static CoroutineBehaviour mUndestoryPoolInstance;
	
	public CoroutineBehaviour poolInstance
	{
		get{
			if(dontDestoryOnLoad)
			{
				if(mUndestoryPoolInstance == null)
				{
					GameObject go = new GameObject("UndestoryObjectPool");
					MonoBehaviour.DontDestroyOnLoad(go);
					mUndestoryPoolInstance = go.AddComponent<CoroutineBehaviour>();
				}
				return mUndestoryPoolInstance;
			}
			if(mPoolInstance == null)
			{
				GameObject go = new GameObject("ObjectPool");
				mPoolInstance = go.AddComponent<CoroutineBehaviour>();
			}
			return mPoolInstance;
		}
	}
	
	public GameObject pool
	{
		get{
			if(mPool == null)
			{
				mPool = new GameObject(prefab.name);
				mPool.transform.SetParent(poolInstance.transform, false);
			}
			return mPool;
		}
	}
	
	private int size;
	private int instantiatedCount;
	private bool autoRecycle;
	private bool dontDestoryOnLoad;
	public ObjectPool(GameObject prefab, int size, bool autoRecycle = false):this(prefab, size, autoRecycle, false)
	{
		
	}
	
	public ObjectPool(GameObject prefab, int size, bool autoRecycle, bool dontDestoryOnLoad)
	{
		this.prefab = prefab;
		this.size = size;
		this.autoRecycle = autoRecycle;
		this.dontDestoryOnLoad = dontDestoryOnLoad;
		if(autoRecycle)
			usingList = new List<GameObject>();
	}

	public IEnumerator Instantiate(int count)
	{
		// Prewarms one clone per frame until instantiatedCount reaches count or size. Clones made
		// by Retrive count toward this too: with size 10 and three clones already created by
		// Retrive, Instantiate(5) adds only two more.
		while(instantiatedCount < count && instantiatedCount < size)
		{
			var go = GameObject.Instantiate( prefab );
			go.SetActive(false);
			go.transform.SetParent(pool.transform, false);
			list.Add( go );
			instantiatedCount++;
			yield return 0;
		}
	}
	
	public GameObject Retrive()
	{
		bool trash = false;
		return Retrive(out trash);
	}
	
	public GameObject Retrive(out bool isInstantiate)
	{
		GameObject clone = null;
		if ( list.Count > 0 )
		{
			clone = list[0];
			// Entries destroyed while they sat in the pool are discarded, and the next entry is
			// tried.
			if(clone == null){
				list.RemoveAt(0);
				return Retrive(out isInstantiate);
			}
			clone.SetActive(true);
			list.RemoveAt(0);
			isInstantiate = false;
		}
		else
		{
			instantiatedCount++;
			// A newly instantiated clone is not parented under pool until it is recycled.
			clone = GameObject.Instantiate(prefab);
			isInstantiate = true;
		}

		// OnRetrive receives the clone after it has already been activated.
		if(OnRetrive != null)
			OnRetrive(clone);
		if(autoRecycle)
			usingList.Add(clone);
		
		return clone;
	}
	
	public void Recycle(GameObject go)
	{
		if(autoRecycle)
			Debug.LogError("This pool is Auto Recycle. Call ObjectPool.Recycle().");
		else
			RecycleInternal(go);
	}

	public void Recycle()
	{
		if(autoRecycle)
		{
			int count = usingList.Count;
			for(int i = 0; i < count; i++)
				RecycleInternal(usingList[i]);
			usingList.Clear();
		}
		else
			Debug.LogError("This pool is't Auto Recycle. Call ObjectPool.Recycle(GameObject).");
	}

	public void RecycleOnDeactive(GameObject go)
	{
		if(autoRecycle)
			Debug.LogError("This pool is Auto Recycle. Call ObjectPool.Recycle().");
		else
		{
			// The clone returns to the pool on the first frame it is found inactive, checked once
			// per frame. If it is destroyed first, it is simply dropped.
			poolInstance.StartCoroutine(WaitForDeactive(go));
		}
	}

	public void Destroy()
	{
		foreach(var go in list)
		{
			if(go != null)
				GameObject.Destroy(go);
		}
		
		if(usingList != null)
		{
			foreach(var go in usingList)
			{
				if(go != null)
					GameObject.Destroy(go);
			}
		}

		// Only this pool's own objects are destroyed; the shared host object stays for other
		// pools.
		prefab = null;

		if(mPool != null)
			GameObject.Destroy(mPool);
		OnRecycle = null;
		OnRetrive = null;
	}

	private IEnumerator WaitForDeactive(GameObject go)
	{
		do{
			yield return 0;
		}while(go != null && go.activeSelf);

		RecycleInternal(go);
	}

	private void RecycleInternal(GameObject go)
	{
		if(go == null)
			return;
		// OnRecycle runs even for clones that are then destroyed because the free list is full.
		if(OnRecycle != null)
			OnRecycle(go);
		if(list.Count >= size)
		{
			GameObject.Destroy(go);
		}
		else
		{
			if(go != null)
			{
				go.SetActive(false);
				go.transform.SetParent(pool.transform, false);
				list.Add(go);
			}
		}
	}
}
