/*
 * Shows one medal card. SetInfo looks up a medal by index, fills the localized name and
 * description and loads a resolution-specific texture onto the front and back widgets. The Buy
 * flag then shows the buy button and picks a full or half fill. OnDestroy releases the loaded
 * texture, and ActionSelect forwards the medal to the manager.
 */
using UnityEngine;

public class MedalContainer : MonoBehaviour
{
    public UITexture        Medal;
    public UITexture        MedalBack;
    public UILabel          Name;
    public UILabel          Description;
    public UISprite         Button;
    public UILabel          ButtonLabel;

    private Medals.MedalInfo _info;
    private Texture2D       _texture;

    void Awake()
    {
        _texture = null;
    }

    void Start()
    {

    }

    public void SetInfo(int medalId)
    {
        Medals medals = MedalManager.GetInstance().MedalsList;
        // medalId indexes the manager's list directly, so it must be in range.
        _info = medals.List[medalId];
        Name.text           = Localization.Get(_info.Name);
        Description.text    = Localization.Get(_info.Description);
        _texture = Resources.Load("UI/Textures/" + Device.Resolution + "/" + _info.TextureName, typeof(Texture2D)) as Texture2D;
        Medal.mainTexture   = _texture;
        MedalBack.mainTexture = _texture;

        // With Buy set, the button shows and the front is fully filled; otherwise the front fill
        // is set to half.
        Button.gameObject.SetActive(_info.Buy);

        if(_info.Buy)
        {
            Medal.fillAmount = 1.0f;
        }
        else
        {
            Medal.fillAmount = 0.5f;
        }
    }

    void Update()
    {
    }

    void OnDestroy()
    {
        // Only a texture loaded by SetInfo is released, since Awake starts the field at null.
        if(_texture != null) 
        {
            Medal.mainTexture = null;
            MedalBack.mainTexture = null;
            // Unloads the texture loaded in SetInfo. Both widgets' references are cleared first.
            Resources.UnloadAsset(_texture);
        }
    }

    public void ActionBuy()
    {
    }

    public void ActionSelect()
    {
        // Sends the stored info, so SetInfo must have run first.
        MedalManager.GetInstance().SelectMedal(_info);
    }
}
