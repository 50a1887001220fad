/*
 * Shows event banner images in a fixed set of placeholder slots laid out by a UIGrid. Load keeps
 * the schedule in a static field, passes it to the base class and hides slots no event uses. Each
 * OnImageLoaded callback then fills one slot by index, shows it and re-lays out the grid.
 */
using System;
using UnityEngine;

public class EventImageBanners : EventImageBase
{
    [Serializable]
    public class BannerConfig
    {
        public GameObject root;
        public UITexture texEventImage;
    }

    public BannerConfig[] placeholders;

    public UIGrid grid;

    public static ServiceEventScheduleSchema[] cachedEvents = null;

    public void Load(ServiceEventScheduleSchema[] infos)
    {
        cachedEvents = infos;

        Init(infos);

        for(int i = 0; i < placeholders.Length; i++)
        {
            BannerConfig placeholder = placeholders[i];
            placeholder.root.name = i.ToString();
        }
        // Starts at the event count read after Init, so 2 events and 5 slots hide slots 2, 3 and
        // 4.
        for(int i = eventInfos.Length; i < placeholders.Length; i++)
        {
            BannerConfig placeholder = placeholders[i];
            placeholder.root.SetActive(false);
        }
    }

    public void SaveCachedBannerImages()
    {
        SaveCachedImages();
    }

    protected override void OnImageLoaded(int idx, Texture texture)
    {
        if(idx >= placeholders.Length)
            return;

        BannerConfig placeholder = placeholders[idx];
        placeholder.texEventImage.mainTexture = texture;
        placeholder.root.SetActive(true);
        grid.repositionNow = true;
    }

    protected override string CacheListFileName { get { return "bannerimagelist"; } }
}
