/*
 * Singleton base for UI controller components, with a static instance per closed type T. It is
 * found lazily on objects tagged "GameController" and registered in Awake. A second component of
 * the same T destroys itself.
 */
using UnityEngine;

namespace Solleren
{
    public abstract class BaseUIControllerBehaviour<T> : BaseBehaviour
        where T : BaseUIControllerBehaviour<T>
    {
        protected static T instance;
        /// <summary>
        /// Unlike the general controller base, the MainCamera tag is not searched.
        /// </summary>
        protected static readonly string[] findTags = { "GameController" };

        protected BaseUIControllerBehaviour()
        {
            
        }
        
        public static T Instance
        {
            get
            {
                // Unity's null check also catches a destroyed instance and forces a new search.
                if (instance != null)
                    return instance;

                var instanceType = typeof(T);
                
                foreach (string tag in findTags)
                {
                    var findObjectInScene = GameObject.FindGameObjectsWithTag(tag);
                    for (var i = 0; i < findObjectInScene.Length; i++)
                    {
                        instance = (T)findObjectInScene[i].GetComponent(instanceType);
                        if (instance != null)
                            return instance;
                    }
                }
                // Null is returned after the warning when no tagged object holds a T.
                Debug.LogWarning($"{instanceType.Name} is not found");
                return instance;
            }
        }

        protected virtual void Awake()
        {
            CheckInstance();
        }

        protected bool CheckInstance()
        {
            if (instance == null)
            {
                instance = (T)this;
                return true;
            }
            
            // instance is non-null here, so this compares it to this component directly.
            if (Instance == this)
            {
                return true;
            }
            
            Destroy(this);
            return false;
        }
    }   
}
