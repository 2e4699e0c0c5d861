/*
 * Keeps lists of spare bullet instances for each prefab loaded by Resources path. GetBullet hands
 * them out and RecycleBullet takes them back. AddBullet pre-fills a list. An unknown path gets an
 * empty list on its first GetBullet, so recycling works after either call.
 */
using UnityEngine;
using System.Collections.Generic;


namespace lormeRel
{
    public class BulletPool
    {
        private static BulletPool mInstance;
        private Dictionary<string, List<GameObject>> mBullets = new Dictionary<string,List<GameObject>>();

        private BulletPool()
        {
        }

        public static BulletPool getInstance()
        {
            if (mInstance == null)
            {
                mInstance = new BulletPool();
            }
            return mInstance;
        }

        /// <summary>
        /// Tops the list up to size and never trims it: with 4 spares and size 10 it creates 6, and
        /// with 12 spares it creates none. New bullets are deactivated only when activeByRender is
        /// false.
        /// </summary>
        public void AddBullet(string prefab, int size, bool activeByRender = true)
        {
            int _count = 0; 
            if (mBullets.ContainsKey(prefab))
            {
                _count = size - mBullets[prefab].Count;
            }
            else
            {
                _count = size;
                mBullets.Add(prefab, new List<GameObject>());
            }
            
            for (int i = 0; i < _count; ++i)
            {
                GameObject _obj = Object.Instantiate(Resources.Load<GameObject>(prefab)) as GameObject;
                mBullets[prefab].Add(_obj);
                if (!activeByRender)
                {
                    _obj.SetActive(false);
                }
                   
            }
        }

        /// <summary>
        /// Hands out and removes the first spare, or instantiates a fresh copy when none exist. A
        /// pooled bullet comes back as it was stored, which is inactive after recycling, so the
        /// caller activates it.
        /// </summary>
        public GameObject GetBullet(string prefab)
        {
            bool _isEnoughBullet = false;
            if(!mBullets.ContainsKey(prefab))
            {
                    _isEnoughBullet = true;
                    mBullets.Add(prefab, new List<GameObject>());
            }
           
            if (mBullets[prefab].Count <= 0)
            {
                _isEnoughBullet = true;
            }

            if (_isEnoughBullet)
            {
                return Object.Instantiate(Resources.Load<GameObject>(prefab)) as GameObject;
            }

            GameObject _ret = mBullets[prefab][0];
            mBullets[prefab].Remove(_ret);
            return _ret;
        }
        public void RecycleBullet(GameObject obj, string prefab)
        {
            obj.SetActive(false);
            mBullets[prefab].Add(obj);
        }

        /// <summary>
        /// Drops every list without destroying the instances they held.
        /// </summary>
        public void clear()
        {
            mBullets.Clear();
        }
    }
}
