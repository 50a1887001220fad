/*
 * Moves clones of a prefab around the corners of a rectangle, each clone spinning and drawn at a
 * fixed alpha. Each MovementInfo entry spawns one clone, or four clones (one per corner) when its
 * startPos is -1. Each clone is wrapped in an Elem that holds its start corner and a timer. Update
 * advances every timer by the frame time, so each clone glides from its start corner to the next
 * corner, then jumps back and repeats. Reset rewinds every timer to minus the entry's delay, so
 * clones wait at their start corner before moving.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActivatedEdgeEffect : MonoBehaviour {
    [System.Serializable]
    public class MovementInfo
    {
        public bool inverse = false;
        public float delay = 0.0f;
        public Vector2 size = new Vector2(50, 50);
        public int startPos = -1;
        public float moveTime = 0.5f;
        public float fadeInTime = 0.1f;
        public float fadeOutTime = 0.1f;
        public float alpha = 1.0f;
        public float scale = 1.0f;

        public float getAlpha(float elapsedTime)
        {
            return alpha;
        }

        /// <summary>
        /// Interpolates from corner startPos to the next corner. A negative elapsed time, during
        /// the delay, clamps to 0 and holds the clone at its start corner.
        /// </summary>
        public Vector3 getPos(float elapsedTime, int startPos)
        {
            int next = getNext(startPos);
            return Vector3.Lerp(getPos(startPos), getPos(next), Mathf.Clamp01(elapsedTime / this.moveTime));
        }

        int getNext(int startPos)
        {
            // C# remainder keeps the sign, so going inverse from corner 0 gives -1, which getPos
            // handles in its final branch as corner 3.
            return (startPos + (inverse ? -1 : 1)) % 4; 
        }
        Vector3 getPos(int move)
        {
            // Corners 0 to 3 go around a rectangle centred on the origin: (-x,-y), (+x,-y),
            // (+x,+y), and (-x,+y) for any other value.
            if (move == 0)
                return new Vector3(-size.x / 2, -size.y / 2, 0);
            else if (move == 1)
                return new Vector3(size.x / 2, -size.y / 2, 0);
            else if (move == 2)
                return new Vector3(size.x / 2, size.y / 2, 0);
            else
                return new Vector3(-size.x / 2, size.y / 2, 0);
        }

        internal Quaternion getRotation(int startPos)
        {
            // Example: startPos 1 gives 0 degrees when inverse and 270 degrees otherwise.
            if (inverse)
                return Quaternion.Euler(0, 0, (startPos + 1) * 90 - 180);
            else
                return Quaternion.Euler(0, 0, startPos * 90 + 180);
        }

        
    }

    public GameObject prefab;
    public List<MovementInfo> infos;

    private List<Elem> elems;

    void Start()
    {
        Init();
    }


	void Update () {

        foreach (Elem elem in elems)
        {
            elem.Update(Time.deltaTime);
        }


    }

    public void Init()
    {
        // OnEnable runs before Start, so the first Reset builds the list here and the later call
        // from Start returns. The guard also keeps the Init call inside Reset from spawning
        // duplicate clones.
        if (elems != null)
            return;

        elems = new List<Elem>();

        foreach (MovementInfo info in infos)
        {
            if (info.startPos == -1)
            {
                for (int i = 0; i < 4; ++i)
                {
                    createElem(info, i);
                }
            }
            else
                createElem(info, info.startPos);
        }


        Reset();
    }

    public void Reset()
    {
        Init();
        foreach (Elem elem in elems)
        {
            elem.Reset();
        }
    }

    void OnEnable()
    {
        Reset();
    }

    public class Elem
    {
        public MovementInfo info;

        public int startPos;
        public float elapsedTime;

        public GameObject obj;
        public UISprite sprite;


        internal void Update(float deltaTime)
        {
            elapsedTime += deltaTime;
            // Wraps the timer so each clone restarts from its start corner every moveTime seconds.
            // While the timer is negative during the delay, no wrap happens.
            if (elapsedTime >= info.moveTime)
                elapsedTime -= info.moveTime;

            obj.transform.localPosition = info.getPos(elapsedTime, startPos);
            // Spins the clone 720 degrees per second of elapsed time around the z axis, replacing
            // the rotation set in createElem.
            obj.transform.localRotation = Quaternion.AngleAxis(elapsedTime * 720, new Vector3(0, 0, 1));
            sprite.alpha = info.getAlpha(elapsedTime);
        }

        internal void Reset()
        {
            elapsedTime = -(info.delay);
        }
    }

    private void createElem(MovementInfo info, int startPos)
    {
        GameObject cloned = (GameObject)Instantiate(prefab);
        cloned.transform.parent = transform;
        cloned.transform.rotation = info.getRotation(startPos);
        UISprite sprite = cloned.GetComponent<UISprite>();
        sprite.MakePixelPerfect();
        cloned.transform.localScale = cloned.transform.localScale * info.scale;

        elems.Add(new Elem() { info = info, startPos = startPos, obj = cloned, sprite = sprite });
    }
}
