/*
 * Generic singleton base for controller components. Each closed type T gets its own static
 * instance. The Instance getter finds it lazily by scanning objects tagged "GameController" and
 * then "MainCamera" for a T component. Awake either claims the slot for this component or removes
 * a duplicate.
 */
using UnityEngine;

namespace Solleren
{
    public abstract class BaseControllerBehaviour<T> : BaseBehaviour
        where T : BaseControllerBehaviour<T>
    {
        //抽象クラス継承先で
        //  プロパティ宣言が必要なし。
        protected static T instance;
        /// <summary>
        /// The order matters: a T on a GameController-tagged object wins over one on the
        /// MainCamera.
        /// </summary>
        protected static readonly string[] findTags = { "GameController", "MainCamera" };

        protected BaseControllerBehaviour()
        {
            
        }
        
        //Singleton Pattern BaseControllerBehaviour<継承先型>
        public static T Instance
        {
            get
            {
                // Unity's overloaded != treats a destroyed component as null, so a destroyed
                // singleton triggers a fresh search.
                if (instance != null)
                    return instance;

                var instanceType = typeof(T);
                
                foreach (string tag in findTags)
                {
                    var findObjectInScene = GameObject.FindGameObjectsWithTag(tag);
                    for (var i = 0; i < findObjectInScene.Length; i++)
                    {
                        //継承先のComponentをキャスト
                        instance = (T)findObjectInScene[i].GetComponent(instanceType);
                        if (instance != null)
                            return instance;
                    }
                }
                // If nothing matches, a warning is logged and null is returned, so callers must
                // handle a missing controller.
                Debug.LogWarning($"{instanceType.Name} is not found");
                return instance;  //null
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
            
            // At this point instance is non-null, so Instance returns it without searching, and
            // this is effectively an identity check.
            if (Instance == this)
            {
                return true;
            }
            
            // Only the duplicate component is destroyed; its GameObject and other components stay.
            Destroy(this);
            return false;
        }
    }   
}
