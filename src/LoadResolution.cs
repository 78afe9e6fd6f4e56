/*
 * On Start, swaps a UITexture's texture for a same-named texture loaded from a resolution-specific
 * Resources folder under Path. The texture is cleared on destroy.
 */
using UnityEngine;

public class LoadResolution : MonoBehaviour 
{
    public string Path = string.Empty;

    void Start()
    {
        UITexture target = GetComponent<UITexture>();
        if(target != null)
        {
            // The current texture's name picks the file, so the texture assigned in the scene must
            // already carry the target file name.
            string full = GetFullPath(Path, target.mainTexture.name);
            Texture2D tex = Resources.Load(full, typeof(Texture2D)) as Texture2D;
            if(tex != null)
            {
                target.mainTexture = tex;
            }
            else
            {
                Debug.LogError("LoadResolution is unabled to load " + full);
            }
        }
        else
        {
            Debug.LogError("LoadResolution needs a UITexture script!");
        }
    }

    void OnDestroy()
    {
        UITexture target = GetComponent<UITexture>();
        if(target != null)
        {
            target.mainTexture = null;
        }
        else
        {
            Debug.LogError("LoadResolution needs a UITexture script!");
        }
    }
    
    /// <summary>
    /// Slashes at both ends are stripped so the join adds exactly one. For example, "/UI/Tex/" with
    /// resolution R and file "bg" gives "UI/Tex/R/bg".
    /// </summary>
    private string GetFullPath(string path, string file)
    {
        string full = path;
        full = path.TrimStart(new char[] { '/' });
        full = full.TrimEnd(new char[] { '/' });
        
        return full + "/" + Device.Resolution + "/" + file;
    }
}
