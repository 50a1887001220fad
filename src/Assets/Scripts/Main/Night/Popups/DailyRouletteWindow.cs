/*
 * Runs the daily roulette popup. Show closes any open window and fetches the item list from the
 * server; it instantiates the prefab only after that reply. setItems places one item per slot, and
 * setExpiration starts a countdown that refetches the list when it runs out. StartRoulette sends a
 * pick request. The server returns the chosen index and the remaining chances, and RouletteEffect
 * then steps the highlight around the slots, slows on the last lap and stops on the chosen one.
 * The session's chance count and the rolling flag together decide the start button state through
 * Invalidate.
 */
using System;
using UnityEngine;
using System.Collections;
using LitJson;
using Core;
using System.Collections.Generic;

public class DailyRouletteWindow : MonoBehaviour
{
    /// <summary>
    /// Holds the one open window; Show and Hide close it before anything else, and Close clears it.
    /// </summary>
    public static DailyRouletteWindow ActiveWindow;

    public GameObject startBtn;
    public GameObject startBtnDisable;
    public UILabel remainTime;
    public GameObject itemPrefab;

    /// <summary>
    /// The list needs at least as many transforms as the server sends items, since setItems parents
    /// item i under entry i.
    /// </summary>
    public List<Transform> itemsPosition;
    public List<DailyRouletteItemSchema> itemSchemas;

    /// <summary>
    /// This is the server tick at which the current item list expires, compared against
    /// TimeUtil.GetCurrentServerTick.
    /// </summary>
    private long expiration;

    private List<DailyRouletteItem> items = new List<DailyRouletteItem>();

    /// <summary>
    /// true from the pick request until the roulette effect ends, which keeps the start button
    /// disabled.
    /// </summary>
    private bool rolling;

    /// <summary>
    /// spinCount is the number of slot wraps before the stop, and the speeds are highlight steps
    /// per second, so each step waits 1 / speed seconds.
    /// </summary>
    public int spinCount = 3;
    public float initSpeed = 10f;
    public float finalSpeed = 1f;
    
    public static void Show()
    {
        if (ActiveWindow != null)
        {
            ActiveWindow.Close();
        }

        // The window is created only inside the reply; a non-OK response never calls this lambda,
        // so no window appears.
        GetDailyRouletteItemList((list, expiration, remainChances) =>
        {
            Session.Instance.teamInfo.dailyRouletteChances = remainChances;

            if (list != null && list.Count > 0)
            {
                GameObject obj = ResourceManager.LoadByPath("Ui/_Prefab/Shop/WishShop_Prefab");

                DailyRouletteWindow w = obj.GetComponent<DailyRouletteWindow>();

                UIUtil.AttachToCamera(obj);

                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;

                ActiveWindow = w;
                w.setExpiration(expiration);
                w.setItems(list);
                w.Invalidate();
            }
            else
            {
                // An empty list shows an error notice and opens no window.
                NoticeWindow.Show(Localizer.LT("code.dailyroulettewindow.cs.1"), () => {
                }, NoticeWindow.NoticeType.Error);
            }
        });
    }

    public static void Hide()
    {
        if (ActiveWindow != null)
        {
            ActiveWindow.Close();
        }
    }

    private void setExpiration(long expiration)
    {
        this.expiration = expiration;
        // Each call starts a new countdown coroutine; the refresh path calls this from the end of
        // the previous countdown, so only one loop keeps running.
        StartCoroutine(UpdateRemainTime());
    }

    IEnumerator UpdateRemainTime()
    {
        while (true)
        {
            // diff is counted in server ticks; the label updates once a second and still shows at
            // zero, and only a negative diff ends the loop.
            var diff = expiration - TimeUtil.GetCurrentServerTick();
            if (diff < 0)
            {
                break;
            }
            remainTime.text = TimeUtil.GetRemainTimeString(diff);
            yield return new WaitForSeconds(1f);
        }
        
        GetDailyRouletteItemList((list, expiration, remainChances) =>
        {
            Session.Instance.teamInfo.dailyRouletteChances = remainChances;

            if (list != null && list.Count > 0)
            {
                // The refresh reuses this window: it starts a new countdown, rebuilds the items
                // and recomputes the button.
                setExpiration(expiration);
                setItems(list);
                Invalidate();

            }
            else
            {
                NoticeWindow.Show(Localizer.LT("code.dailyroulettewindow.cs.1"), () => {
                    // Here, unlike Show, the window already exists, so it is closed when the
                    // notice is dismissed.
                    Close();
                }, NoticeWindow.NoticeType.Error);
            }
        });
    }

    private void Invalidate()
    {
        // The start button is enabled only with at least one chance left and no spin running.
        var canStartRoulette = Session.Instance.teamInfo.dailyRouletteChances > 0 && !rolling;
        startBtn.SetActive(canStartRoulette);
        startBtnDisable.SetActive(!canStartRoulette);
    }

    private void setItems(List<Core.DailyRouletteItemSchema> list)
    {
        // Items from an earlier list are destroyed first, so a refresh does not stack new slots on
        // old ones.
        foreach (var oldItem in items)
        {
            if (oldItem != null)
            {
                Destroy(oldItem.gameObject);
            }
        }
        items.Clear();

        itemSchemas = list;
        var idx = 0;
        foreach (var item in list)
        {
            var itemObj = GameObject.Instantiate(itemPrefab) as GameObject;
            var itemComp = itemObj.GetComponent<DailyRouletteItem>();

            itemComp.Set(item);
            itemComp.transform.parent = itemsPosition[idx].transform;
            itemComp.transform.localPosition = Vector3.zero;
            itemComp.transform.localScale = Vector3.one;

            idx++;
            items.Add(itemComp);
        }

        var camera = UICamera.mainCamera;
        if (camera != null)
        {
            // Multi-touch stays off while the roulette is shown and is switched back on in Close.
            camera.GetComponent<UICamera>().allowMultiTouch = false;
        }
        // -1 matches no index, so every highlight is cleared.
        SetSelect(-1);
    }

    private void Close()
    {
        ActiveWindow = null;
        // Unity carries out Destroy at the end of the frame, and this behaviour's coroutines stop
        // with it.
        Destroy(gameObject);

        var camera = UICamera.mainCamera;
        if (camera != null)
        {
            camera.GetComponent<UICamera>().allowMultiTouch = true;
        }
    }

    private void SetSelect(int idx)
    {
        for (int i = 0; i < items.Count; ++i)
        {
            items[i].SetSelected(i == idx);
        }
    }

    private void StartRoulette()
    {
        // rolling is set and the button refreshed before the request, so the button is disabled at
        // once; the failure branch undoes both.
        rolling = true;
        Invalidate();

        var cb = new GameRequestCallback((responseType, data) =>
        {
            if (responseType == ResponseType.OK)
            {
                // selected is an index into items; the chance count is stored now but shown only
                // when Invalidate runs after the effect.
                int selected = (int)data["selected"];
                int remainChances = (int)data["remainChances"];
                Session.Instance.teamInfo.dailyRouletteChances = remainChances;

                StartCoroutine(RouletteEffect(selected));
                return true;
            }
            else
            {
                rolling = false;
                Invalidate();
                return false;
            }
        });

        GameClient.Instance.PickDailyRouletteItem(cb);
    }

    private IEnumerator RouletteEffect(int selected)
    {
        int remainSpinCount = spinCount;
        float speed = initSpeed;

        // With finalSpeed below initSpeed this is negative; with the defaults 10 and 1 and 8 items
        // it is -1.125, so speed falls from 10 to the floor of 1 in 8 slowing steps.
        float decSpeedPerItem = (finalSpeed - initSpeed) / items.Count;
        int curidx = 0;

        var slowingDown = false;
        while (true)
        {
            SetSelect(curidx);
            UISoundPack.Instance.PlaySound(UISoundType.PointUp);

            // remainSpinCount drops each time the index wraps to 0. Example with spinCount 3, 8
            // items and selected 5: slowing starts when the index reaches 5 after the second wrap,
            // and the loop stops at 5 after the third wrap. selected must be a valid index or this
            // equality never holds.
            curidx++;
            if (curidx >= items.Count)
            {
                remainSpinCount--;
                curidx = 0;
            }

            if (curidx == selected)
            {
                if (remainSpinCount == 1)
                {
                    slowingDown = true;
                }

                if (remainSpinCount <= 0)
                {
                    SetSelect(curidx);
                    break;
                }
            }

            if (slowingDown)
            {
                // Math.Max keeps the speed from dropping below finalSpeed.
                speed = Math.Max(speed + decSpeedPerItem, finalSpeed);
            }
            
            float delay = 1.0f / speed;
            yield return new WaitForSeconds(delay);
        }

        // The final highlight is held for half a second before the button, mail check, sound and
        // notice follow.
        yield return new WaitForSeconds(0.5f);

        rolling = false;
        Invalidate();
        MainScene.Instance.CheckMailNow();
        UISoundPack.Instance.PlaySound(UISoundType.Reward);
        NoticeWindow.Show(Localizer.LT("code.dailyroulettewindow.cs.2"), NoticeWindow.NoticeType.Info);
    }

    /// <summary>
    /// Fetches the roulette state. Null entries in the items array are skipped, and callback runs
    /// only on an OK response, with the parsed list, the expiration tick and the remaining chances.
    /// </summary>
    public static void GetDailyRouletteItemList(Action<List<DailyRouletteItemSchema>, long, int> callback)
    {
        var cb = new GameRequestCallback((responseType, data) =>
        {
            if (responseType == ResponseType.OK)
            {
                JsonData jsonItems = data["items"];
                long expiration = (long)data["expiration"];
                int remainChances= (int)data["remainChances"];

                List<DailyRouletteItemSchema> items = new List<DailyRouletteItemSchema>();
                for(int i=0;i<jsonItems.Count;i++)
                {
                    JsonData itemData = jsonItems[i];
                    if (itemData == null)
                        continue;

                    DailyRouletteItemSchema itemSchema = 
                        Serialize.deserializeFromJson<DailyRouletteItemSchema>(itemData);

                    items.Add(itemSchema);
                }

                callback(items, expiration, remainChances);
                return true;
            }
            else
            {
                return false;
            }
        });

        GameClient.Instance.GetDailyRouletteInfo(cb);
    }
}
