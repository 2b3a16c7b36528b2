/*
 * Singleton base for manager components, with one static instance per closed type T. The Instance
 * getter searches only objects tagged "GameManager" for a T component. Awake keeps the first
 * component that registers and destroys any later duplicate component.
 */
using UnityEngine;

namespace Solleren
{
    public abstract class BaseManagerBehaviour<T> : BaseBehaviour
        where T : BaseManagerBehaviour<T>
    {
        protected static T instance;
        /// <summary>
        /// Only objects with this tag are searched, so a T placed on any other object is never
        /// found.
        /// </summary>
        protected static readonly string[] findTags = { "GameManager" };

        protected BaseManagerBehaviour()
        {
            
        }
        
        public static T Instance
        {
            get
            {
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
                // Instance may still be null here; callers receive null after the warning.
                Debug.LogWarning($"{instanceType.Name} is not found");
                return instance;
            }
        }

        protected virtual void Awake()
        {
            //シーン移動後もundestroyOnload原因で生き残った時の対策に呼ばれる。
            CheckInstance();
        }

        protected bool CheckInstance()
        {
            if (instance == null)
            {
                instance = (T)this;
                return true;
            }
            
            if (Instance == this)
            {
                return true;
            }
            
            // Only this component is removed; its GameObject survives.
            Destroy(this);
            return false;
        }
    }   
}
