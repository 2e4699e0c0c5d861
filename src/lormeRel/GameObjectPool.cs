/*
 * Pools inactive instances of prefabs loaded by Resources path, each pool with a target size.
 * addPrefab caches the prefab and fills or trims the pool to that size. getObject pulls a spare or
 * instantiates one, and recycleObject keeps a returned object only while the pool is under its
 * size. updateCheackPoolSize and loadObect let a caller refill pools gradually: the first reports
 * each pool's shortfall about once per interval, and the second instantiates up to that many.
 * getObjet builds a monster on top of getObject.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

namespace lormeRel
{
    
	public class GameObjectPool 
    {
        private static GameObjectPool mInstance;
        /// <summary>
        /// These three dictionaries share keys: addPrefab adds a path to all of them and
        /// DeletePrefab removes it from all. Once a path is in mPrefabPools, the other methods
        /// index the rest without checks.
        /// </summary>
        private Dictionary<string, List<GameObject>> mPrefabPools;
        private Dictionary<string, int> mPoolSizePerPrafab;
        private Dictionary<string, GameObject> mPrefabs;

        /// <summary>
        /// Reused result of updateCheackPoolSize. mDelta is the reporting interval in seconds, and
        /// mtimeCount is the time gathered toward it.
        /// </summary>
        private Dictionary<string, int> mPoolsForAyssnc;
        private float mDelta = 1.0f;
        private float mtimeCount = 0;

        private GameObjectPool()
        {
            mPrefabPools = new Dictionary<string, List<GameObject>>();
            mPoolSizePerPrafab = new Dictionary<string, int>();
            mPrefabs = new Dictionary<string, GameObject>();

            mPoolsForAyssnc = new Dictionary<string,int>();
        }

        public static GameObjectPool getInstance()
        {
            if (mInstance == null)
            {
                mInstance = new GameObjectPool();
            }
            return mInstance;
        }

        /// <summary>
        /// Calling this again with a new size resizes the same pool. With 8 pooled and size 5,
        /// indices 7, 6 and 5 are destroyed; with size 12, four more are made, each starting
        /// inactive.
        /// </summary>
        public void addPrefab(string prefab, int poolSize)
        {
            if (!mPrefabs.ContainsKey(prefab))
            {
                mPrefabs.Add(prefab, Resources.Load<GameObject>(prefab));
            }

            List<GameObject> objs;
            if (mPrefabPools.ContainsKey(prefab))
            {
                mPoolSizePerPrafab[prefab] = poolSize;
            }
            else
            {
                List<GameObject> listObjs = new List<GameObject>();
                mPrefabPools.Add(prefab, listObjs);
                mPoolSizePerPrafab.Add(prefab, poolSize);
            }

            objs = mPrefabPools[prefab];
            if (objs.Count > poolSize)
            {
                for (int i = objs.Count - 1; i >= poolSize; --i)
                {
                    Object.Destroy(objs[i]);
                    objs.RemoveAt(i);
                }               
                return;
            }
            else if (objs.Count < poolSize)
            {
                for (int i = objs.Count; i < poolSize; ++i )
                {
                    GameObject gb = Object.Instantiate(mPrefabs[prefab]) as GameObject;
                    gb.SetActive(false);
                    // Only instances made outside the init state are kept across scene loads.
                    if (Global.mGameState != Game_State.Game_State_Init)
                    {
                        Object.DontDestroyOnLoad(gb);
                    }
                    objs.Add(gb);
                }
            }
        }

        /// <summary>
        /// An object whose path was never registered, or whose pool is already at its target size,
        /// is destroyed instead of kept.
        /// </summary>
        public void recycleObject(GameObject obj, string prefabName)
        {
            if (!mPrefabPools.ContainsKey(prefabName))
            {
                Object.Destroy(obj);
                return;
            }

            List<GameObject> objs = mPrefabPools[prefabName];
            if (objs.Count >= mPoolSizePerPrafab[prefabName])
            {
                Object.Destroy(obj);
                return;
            }

            obj.SetActive(false);
            objs.Add(obj);
        }

        /// <summary>
        /// Returns the first pooled object after activating it, parenting it to trs and re-enabling
        /// its CircleCollider2D if it has one. An unregistered path or an empty pool gives a new
        /// instance loaded straight from Resources, parented to trs but otherwise untouched.
        /// </summary>
        public GameObject getObject(Transform trs, string prefabName)
        {
            bool _isNew = false;
            GameObject _tObject = null;
            if (!mPrefabPools.ContainsKey(prefabName))
            {
                _isNew = true;
            }

            List<GameObject> _listObjs = null;
            if (!_isNew)
            {
                _listObjs = mPrefabPools[prefabName];
                if (_listObjs == null || _listObjs.Count <= 0)
                {
                    _isNew = true;
                }
            }

            if (_isNew)
            {
                _tObject = Object.Instantiate(Resources.Load<GameObject>(prefabName)) as GameObject;
                _tObject.transform.parent = trs;
                return _tObject;
            }

            _tObject = _listObjs[0];
            _tObject.SetActive(true);
            _tObject.transform.parent = trs;
            CircleCollider2D collider = _tObject.GetComponent<CircleCollider2D>();
            if (collider != null)
            {
                collider.enabled = true;
            }
            _listObjs.Remove(_tObject);

            return _tObject;
        }

        /// <summary>
        /// Expects the object to carry MonsterData, CircleCollider2D, BoxCollider2D and MonsterAi
        /// components. It copies the trigger data's name, position (z fixed at -2) and stats onto
        /// the object. It then restarts the AI and adds it once to the current map's monster list.
        /// </summary>
        public GameObject getObjet(Transform trs, string prefabName, MonseterDataForTrigger monster)
        {
            GameObject _obj = getObject(trs, prefabName);
            MonsterData _md = _obj.GetComponent<MonsterData>();
            _obj.name = monster.mName;
            Vector3 _pos = Vector3.zero;
            _pos.x = monster.mPosX;
            _pos.y = monster.mPosY;
            _pos.z = -2;
            _obj.transform.localPosition = _pos;
            _md.mAtk = monster.mAtk;
            _md.mAtkCoe = monster.mAtkCoe;
            _md.mHp = monster.mHp;
            _md.mHpCoe = monster.mHpCoe;
            _md.mDefense = monster.mDefense;
            _md.mDefenseCoe = monster.mDefenseCoe;
            _md.mMoveSpeed = monster.mMoveSpeed;
            _md.mLevel = monster.mLevel;
            _md.mBufferType = monster.mBufferType;

            CircleCollider2D _Collider = _obj.GetComponent<CircleCollider2D>();
            _Collider.enabled = true;
            BoxCollider2D _box = _obj.GetComponent<BoxCollider2D>();
            _box.enabled = true;
            MonsterAi _Ai = _obj.GetComponent<MonsterAi>();
            _Ai.resetData();
            _Ai.wakeUp();

            _Ai.mMapObject = trs.gameObject;
            if (!Global.mcurActivedMap.mMonsters.Contains(_Ai))
            {
                Global.mcurActivedMap.mMonsters.Add(_Ai);
            }
            return _obj;
        }

        /// <summary>
        /// Only pooled instances are destroyed. Objects handed out earlier stay alive, and
        /// recycling one afterwards destroys it because its path is no longer registered.
        /// </summary>
        public void DeletePrefab(string prefab)
        {
            if (!mPrefabPools.ContainsKey(prefab))
            {
                return;
            }

            List<GameObject> _list = mPrefabPools[prefab];
            for (int i = 0; i < _list.Count; ++i)
            {
                Object.Destroy(_list[i]);
            }
            _list.Clear();
            mPrefabPools.Remove(prefab);

            mPrefabs.Remove(prefab);
            mPoolSizePerPrafab.Remove(prefab);
            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// Applies the DeletePrefab teardown to every registered path at once.
        /// </summary>
        public void ClearAll()
        {
            foreach (KeyValuePair<string, List<GameObject>> _pair in mPrefabPools)
            {
                for (int i = 0; i < _pair.Value.Count; ++i)
                {
                    Object.Destroy(_pair.Value[i]);
                }
                _pair.Value.Clear();
            }
            mPrefabPools.Clear();

            Resources.UnloadUnusedAssets();

            mPrefabs.Clear();
            mPoolSizePerPrafab.Clear();
        }

        /// <summary>
        /// Returns null until mDelta seconds have gathered, then a map from path to missing count:
        /// a pool with size 10 holding 7 yields 3. The same dictionary is cleared and refilled on
        /// each report, so a caller reads it before the next one.
        /// </summary>
        public Dictionary<string, int> updateCheackPoolSize()
        {
            mtimeCount += Time.deltaTime;
            if (mtimeCount < mDelta)
            {
                return null;
            }
            mtimeCount = 0;
            mPoolsForAyssnc.Clear();
            foreach (KeyValuePair<string, List<GameObject>> _pair in mPrefabPools)
            {
                int _c = mPoolSizePerPrafab[_pair.Key];
                if (_pair.Value.Count < _c)
                {
                    mPoolsForAyssnc.Add(_pair.Key, _c - _pair.Value.Count);
                }
            }
            return mPoolsForAyssnc;
        }

        /// <summary>
        /// Coroutine that instantiates up to num inactive objects, stopping early once the pool
        /// reaches its size. All of them are made before the single yield, so within one frame. The
        /// path must already be registered by addPrefab.
        /// </summary>
        public IEnumerator loadObect(string prefab, int num)
        {
            for (int i = 0; i < num; ++i)
            {
                if (mPrefabPools[prefab].Count >= mPoolSizePerPrafab[prefab])
                {
                    break;
                }
                GameObject gb = Object.Instantiate(mPrefabs[prefab]) as GameObject;
                gb.SetActive(false);
                mPrefabPools[prefab].Add(gb);
            }
            yield return 0;
        }
	}
}
