/*
 * Lazily created singleton that shows one notice caption at a time. Show replaces any queued or
 * showing caption with the new message, unless it repeats the message at the head of the queue.
 * Update creates the caption on a later frame and keeps the entry until its full lifetime has run
 * out; only then can the same message be shown again.
 */
using System.Collections.Generic;
using UnityEngine;

public class NoticeCaptionManager : MonoBehaviour 
{
    #region class Entry

    private class Entry
    {
        public string msg;
        public float duration;
        public bool created;
        public NoticeCaption caption;
    }

    #endregion

    #region Property

    private static NoticeCaptionManager mInstance;
	public static NoticeCaptionManager Instance
	{
		get
		{
            // On first access the manager creates its own GameObject.
            if (mInstance == null)
            {
                mInstance = new GameObject("NoticeCaptionManager").AddComponent<NoticeCaptionManager>();
            }
		
			return mInstance;
		}
	}

    #endregion

    #region Method

    public void Show(string msg, float duration)
    {
        // Show leaves at most one entry in the queue, so the head is the current message.
        if (mEntryList.Count > 0)
        {
            Entry lastEntry = mEntryList.Peek();
            if (lastEntry != null && lastEntry.msg.CompareTo(msg) == 0)
            {
                return;
            }
        }

        Entry entry = new Entry();
        entry.msg = msg;
        entry.duration = duration;

        // Captions already on screen for replaced entries are destroyed at once.
        foreach (Entry e in mEntryList)
        {
            if (e.caption != null)
                Destroy(e.caption.gameObject);
        }

        mEntryList.Clear();
        mEntryList.Enqueue(entry);
    }

    void Update()
    {
        if (mEntryList.Count == 0)
            return;

        Entry entry = mEntryList.Peek();
        // Once created, an entry counts down the caption's total lifetime and is dequeued when it
        // reaches zero.
        if (entry.created)
        {
            entry.duration -= Time.deltaTime;
            if (entry.duration <= 0.0f)
            {
                mEntryList.Dequeue();
            }
        }
        else
        {
            GameObject prefab = ResourceManager.LoadByPath("Ui/_Prefab/NoticeCaption");
            NoticeCaption caption = prefab.GetComponent<NoticeCaption>();
            
            UIUtil.AttachToCamera(prefab);
            
            caption.Show(entry.msg, entry.duration);

            entry.created = true;
            entry.caption = caption;
            // The countdown becomes the caption's full lifetime; for example, a 3-second message
            // stays queued for 3.4 seconds with the default fades.
            entry.duration = caption.TotalDuration;
        }
    }

    #endregion

    #region Member

    Queue<Entry> mEntryList = new Queue<Entry>();

    #endregion
}
