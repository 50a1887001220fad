/*
 * Keeps reusable model instances grouped by race and role type, so they can be handed out and
 * returned instead of loaded each time. A lazily created singleton holds one Resource per
 * "race,role" key. Get creates that Resource on first use, and the Resource pops an inactive
 * instance or loads more. Returned objects go back through their PooledModel unless five or more
 * idle instances already wait across all Resources; in that case they are destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ModelPool : MonoBehaviour {
    
    static ModelPool _instance;
    Dictionary<string, Resource> _pools = new Dictionary<string, Resource>();
    int _maxPoolingResource = 5;

    /// <summary>
    /// The first read creates a GameObject named ModelPool carrying this component, and later reads
    /// return it.
    /// </summary>
    public static ModelPool Instance {
        get {
            if( _instance == null ) {

                _instance = new GameObject("ModelPool").AddComponent<ModelPool>();

            }
            return _instance;
        }
    }

    /// <summary>
    /// Preloads two instances for a new key, or two more for an existing one.
    /// </summary>
    void Create(int raceType, int roleType) {

        string key = Resource.MakeKey( raceType, roleType );
        if( _pools.ContainsKey( key ) ) {

            _pools[key].Reserve(2);

        } else {

            Resource pool = new Resource();
            pool.Create(this.transform, raceType, roleType, 2);

            _pools.Add(key, pool);

        }
        
    }

    public GameObject Get(int raceType, int roleType) {

        string key = Resource.MakeKey( raceType, roleType );
        if( _pools.ContainsKey( key ) == false ) {

            Create(raceType, roleType);

        }
        
        return _pools[key].Get();
    }

    /// <summary>
    /// The limit counts only idle instances in the stacks, not ones currently handed out.
    /// </summary>
    public void Pool(GameObject obj) {

        if(GetTotalResources() < _maxPoolingResource) {

            obj.GetComponent<PooledModel>().Pool();

        } else {

            Destroy(obj);

        }

    }

    int GetTotalResources() {

        var total = 0;
        foreach(Resource r in _pools.Values) {

            total += r.GetCount();

        }

        return total;
    }

    [System.Serializable]
    public class Resource {

        const int DefaultIncCount = 2;

        Stack<GameObject> _pool = new Stack<GameObject>();
        Transform _root;
        int _raceType;
        int _roleType;
        /// <summary>
        /// Counts Get calls since the last large refill and decides how many instances to load when
        /// the stack is empty.
        /// </summary>
        int _tryGetCount;
        

        public static string MakeKey(int raceType, int roleType) {

            return string.Format("{0},{1}", raceType, roleType);
        }

        public void Create( Transform root, int raceType, int roleType, int size ) {
            
            _root = root;
            _raceType = raceType;
            _roleType = roleType;
            
            Reserve( size );

        }

        public void Destroy() {

            foreach( var obj in _pool ) {

                GameObject.Destroy( obj );

            }

            _pool.Clear();

        }

        /// <summary>
        /// Trace: after Create with size 2, calls 1 and 2 pop the preloaded pair. Call 3 finds the
        /// stack empty with the count at 3, so it resets the count, loads 4 and pops one. The loop
        /// always finds the stack non-empty after a Reserve.
        /// </summary>
        public GameObject Get() {

            _tryGetCount++;

            while( true ) {
                if( _pool.Count > 0 ) {

                    var obj = _pool.Pop();
                    obj.SetActive( true );
                    obj.transform.rotation = Quaternion.identity;
                    return obj;

                } else {

                    int incCount = DefaultIncCount;
                    if( _tryGetCount > DefaultIncCount ) {

                        _tryGetCount = 0;
                        incCount = 4;
                    }

                    Reserve( incCount );
                }
            }

        }

        /// <summary>
        /// Tears down the Appearance and plate components, deactivates the object, reparents it
        /// under the pool and restores the scale saved at load time before pushing it.
        /// </summary>
        public void Pool( GameObject obj ) {

            Appearance app = obj.GetComponent<Appearance>();
            if( app != null ) {

                app.Destroy();          

            }

            ModelViewerPlate plate = obj.GetComponent<ModelViewerPlate>();
            if( plate != null ) {

                plate.Destroy();

            }

            obj.SetActive( false );
            obj.transform.parent = _root;
            obj.transform.localScale = obj.GetComponent<PooledModel>().OriginalScale;

            _pool.Push( obj );
        }

        /// <summary>
        /// Each new instance gets a PooledModel pointing back to this Resource and a BoxCollider
        /// whose x and z sizes are divided by the object's scale. At scale 2, a local size of 0.75
        /// spans 1.5 world units.
        /// </summary>
        public void Reserve(int size) {

            for( int i=0;i<size;i++ ) {

                var obj = ModelInfoDB.Instance.Load( _raceType, _roleType );
                obj.transform.parent = _root;
                obj.SetActive( false );

                _pool.Push( obj );

                PooledModel pooled = obj.AddComponent<PooledModel>();
                pooled.Parent = this;
                pooled.OriginalScale = obj.transform.localScale;
                BoxCollider collider = obj.AddComponent<BoxCollider>();

                Vector3 inv = obj.transform.localScale;
                inv.x = 1.0f / inv.x;
                inv.y = 1.0f / inv.y;
                inv.z = 1.0f / inv.z;

                collider.center = new Vector3(0f, 0.5f, 0f);
                collider.size = new Vector3(1.5f * inv.x, 1.0f, 1.5f * inv.z);
            }


        }

        public int GetCount() {

            return _pool.Count;
        }

    }
}
