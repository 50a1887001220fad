/*
 * Loads the localized intro script once, on first use, and returns its dialogs by index. The
 * resource path depends on the current localizer code. Each dialog joins the strings of one inner
 * JSON array.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;
using System.Text;

public class IntroSceneDialogLoader : MonoBehaviour
{
    static IntroSceneDialogLoader _instance;
    public List<string> _dialogs = new List<string>();

    public static IntroSceneDialogLoader Instance
    {
        get
        {
            if (_instance == null)
            {
                // The first access creates a new GameObject to hold the loader and loads the
                // script at once, so later lookups reuse the cached list.
                _instance = new GameObject("IntroSceneDialogLoader").AddComponent<IntroSceneDialogLoader>();
                _instance.Reload();
            }
            return _instance;
        }
    }

    private string path
	{
		get
		{
            return string.Format("Text/Localization/IntroScript_{0}", Localizer.Code);
		}
    }

    public void Reload()
    {
        _dialogs.Clear();

        try
        {
            TextAsset asset = Resources.Load(path, typeof(TextAsset)) as TextAsset;
            JsonData json = JsonMapper.ToObject(asset.text);

            // For example [["a","b"],["c"]] yields two dialogs, "ab" and "c".
            for (int i = 0; i < json.Count; ++i)
            {
                StringBuilder sb = new StringBuilder();
                JsonData dialogJson = json[i];
                for (int j = 0; j < dialogJson.Count; ++j)
                {
                    sb.Append((string)dialogJson[j]);
                }
                _dialogs.Add(sb.ToString());
            }
        }
        catch (System.Exception e)
        {
            // Any failure, such as a missing asset or bad JSON, is only logged; dialogs read
            // before the failure stay in the list.
            Logger.Log(e.Message);
        }
    }

    public string GetDialog(int idx)
    {
        return _dialogs[idx];
    }
}
